/*
 * Checks the pieces of the tab UI on their own: the pdfmark text each bookmark type writes, how a
 * bookmark counts its children, inserting a token into the stamp text, and the signature field
 * dialog. Each dialog is shown modally and driven by Host.Drive, one step per timer tick, with the
 * values read inside a step checked after the dialog closes. The signature tests belong to the
 * Host collection, so they run with the plug-in loaded.
 */
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Mirilix.SDK;
using Xunit;

namespace Mirilix.Tab.Tests
{
	/// <summary>
	/// The tab parts: bookmarks as pdfmark, the stamp text dialog; the signature field dialog below.
	/// </summary>
	public class PartsTests
	{
		/// <summary>
		/// Resources from the PushbuttonPub assembly; both dialog tests pass them to their forms.
		/// </summary>
		public static readonly ResourceManager Strings = new ResourceManager("DalvoLor", typeof(PushbuttonPub).Assembly);

		/// <summary>
		/// Every case sets all fields, but only the ones its type uses appear: the page and /Fit
		/// for a page jump, /FitR with X1 Y1 X2 Y2 for a snapshot view, /Launch for a file link and
		/// a URI action for a hyperlink.
		/// </summary>
		[Theory]
		[InlineData(BookmarkType.JumpToPage, "[ /Title <506C616E> /Count 0 /C [1 0.501960784313725 0] /F 2 /Page 3 /View [/Fit] /OUT pdfmark\r\n", "en-US")]
		[InlineData(BookmarkType.SnapshotView, "[ /Title <506C616E> /Count 0 /C [1 0.501960784313725 0] /F 2 /Page 3 /View [/FitR 10.5 20 300.25 400] /OUT pdfmark\r\n", "de-DE")]
		[InlineData(BookmarkType.LinkToFile, "[ /C [1 0.501960784313725 0] /F 2/Action /Launch /File <612E706466> /Title <506C616E> /OUT pdfmark\r\n", "en-US")]
		[InlineData(BookmarkType.Hyperlink, "[ /Title <506C616E> /Count 0 /C [1 0.501960784313725 0] /F 2 /Action << /Subtype /URI /URI <687474703A2F2F782E6F7267> >> /OUT pdfmark\r\n", "en-US")]
		public void BookmarkNode_WritesThePdfmarkOfItsType(BookmarkType pType, string pExpected, string pCulture)
		{
			// In the de-DE case the expected text still has 10.5 and 300.25, so the output must
			// not follow the thread culture.
			using (new Mirilix.SDK.Tests.CultureScope(pCulture))	// de-DE: a comma culture
			{
				BookmarkNode node = new BookmarkNode("Plan", pType, 3);
				// The green channel 128 becomes 128 / 255 = 0.501960784313725 in the /C entry,
				// while 255 and 0 become 1 and 0.
				node.TextColor = Color.FromArgb(255, 128, 0).ToArgb();
				// Written as the /F value.
				node.Style = 2;
				node.X1 = 10.5;
				node.Y1 = 20;
				node.X2 = 300.25;
				node.Y2 = 400;
				node.FileName = "a.pdf";
				node.URL = "http://x.org";

				Assert.Equal(pExpected, node.GetBookMarkPS());
			}
		}

		/// <summary>
		/// A bookmark with no colour or style set writes /C [0 0 0] and /F 0.
		/// </summary>
		[Fact]
		public void BookmarkNode_CountsItsDirectChildren()
		{
			BookmarkNode node = new BookmarkNode("Plan", BookmarkType.JumpToPage, 1);
			node.Nodes.Add(new BookmarkNode("A", BookmarkType.JumpToPage, 2));
			node.Nodes.Add(new BookmarkNode("B", BookmarkType.JumpToPage, 3));
			// B1 sits under B, so the top node's /Count stays 2: only direct children are counted.
			node.Nodes[1].Nodes.Add(new BookmarkNode("B1", BookmarkType.JumpToPage, 4));

			Assert.Equal("[ /Title <506C616E> /Count 2 /C [0 0 0] /F 0 /Page 1 /View [/Fit] /OUT pdfmark\r\n", node.GetBookMarkPS());
		}

		[Fact]
		public void CustomizeStampForm_InsertsATokenAtTheCaret()
		{
			using (CustomizeStampForm form = new CustomizeStampForm(Strings))
			{
				// Two spaces, so that the caret at index 6 falls between them.
				form.StampText = "Drawn  by";
				ToolBar bar = Host.Find<ToolBar>(form, "toolBarIcons");
				TextBox box = Host.Find<TextBox>(form, "textBoxStampText");
				int caret = -1;
				Host.Drive(() => form.ShowDialog(), () => {
					// A zero-length selection places the caret without selecting any text.
					box.Select(6, 0);
					// The toolbar's click, as a click on its first button (User) raises it
					typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.NonPublic | BindingFlags.Instance)
						.Invoke(bar, new object[] { new ToolBarButtonClickEventArgs(bar.Buttons[0]) });
					// Read inside the step, while the dialog is still open.
					caret = box.SelectionStart;
					Host.Find<Button>(form, "buttonOK").PerformClick();
				});

				Assert.Equal(8, bar.ImageList.Images.Count);
				// "&[User]" is 7 characters inserted at index 6 between the two spaces.
				Assert.Equal("Drawn &[User] by", form.StampText);
				// The caret ends just after the inserted token: 6 + 7 = 13.
				Assert.Equal(13, caret);
			}
		}
	}

	/// <summary>
	/// The signature field dialog; its message box comes from the SDK, set up with the plug-in.
	/// </summary>
	[Collection("Host")]
	public class DigSigFormTests
	{
		/// <summary>
		/// Taking the Host fixture makes xUnit build the shared Host (plug-in loaded) before this
		/// test runs.
		/// </summary>
		public DigSigFormTests(Host pHost)
		{
		}

		[Fact]
		public void DigSigForm_StaysOpenOnAnEmptyTitleAndFillsTheDigSigFromValidInput()
		{
			DigSig sig = new DigSig();
			using (DigSigForm form = new DigSigForm(sig, new ArrayList { "Layout1", "Layout2" }, new Units(), PartsTests.Strings))
			{
				DialogResult result = DialogResult.None;
				bool messageShown = false, openAfterMessage = false;
				Host.Drive(() => result = form.ShowDialog(),
					() => Host.Find<Button>(form, "buttonOK").PerformClick(),
					() => {
						// Any other visible form at this point is taken to be the message box
						// raised by the empty title.
						foreach (Form other in Application.OpenForms)
							if (other != form && other.Visible)
							{
								messageShown = true;
								other.Close();
								break;
							}
					},
					() => {
						// Still visible after the message box closes, which shows that OK with an
						// empty title kept the dialog open.
						openAfterMessage = form.Visible;
						Host.Find<TextBox>(form, "textBoxTitle").Text = "Approved";
						Host.Find<TextBox>(form, "textBoxDescription").Text = "Site manager";
						// Written through ToString so the text uses the current culture's decimal
						// separator, as the dialog parses it.
						Host.Find<TextBox>(form, "textBoxX1").Text = 1.5.ToString();
						Host.Find<TextBox>(form, "textBoxY1").Text = "2";
						Host.Find<TextBox>(form, "textBoxX2").Text = "4";
						// Index 1 of the list passed in, so the saved layout is "Layout2".
						Host.Find<ComboBox>(form, "comboBoxLayout").SelectedIndex = 1;
						// Y2 gets the focus before its text is set, so moving the focus away in
						// the next step counts as leaving it.
						Host.Find<TextBox>(form, "textBoxY2").Focus();
						Host.Find<TextBox>(form, "textBoxY2").Text = "12a";
					},
					() => Host.Find<TextBox>(form, "textBoxTitle").Focus(),	// leaving Y2 makes its text a number
					() => Host.Find<Button>(form, "buttonOK").PerformClick());

				Assert.True(messageShown);
				Assert.True(openAfterMessage);
				Assert.Equal(DialogResult.OK, result);
				Assert.Same(sig, form.DigitalSignature);
				// "12a" in Y2 ends as 0.0, while the other coordinates parse as typed.
				Assert.Equal(new object[] { "Approved", "Site manager", 1.5, 2.0, 4.0, 0.0, "Layout2" },
					new object[] { sig.Name, sig.Description, sig.X1, sig.Y1, sig.X2, sig.Y2, sig.Layout });
			}
		}
	}
}
