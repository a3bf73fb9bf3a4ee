using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace Mirilix.SDK.Tests
{
	/// <summary>
	/// PushbuttonPub over TestPlugin (registered under a key of this test), GUITap with tabs of this
	/// assembly, and the licence stand-in's refusal. The registrations are removed afterwards.
	/// </summary>
	public sealed class PushbuttonPubTests : IDisposable
	{
		const string PLUGINS = @"Software\Mirilix Software\Pushbutton PDF\Plugins";
		const string TABS = @"SOFTWARE\Mirilix.SDK.Pushbutton.Pub";
		readonly string m_sKey = "SdkTests" + Guid.NewGuid().ToString("N");

		public PushbuttonPubTests()
		{
			Support.Set(Registry.LocalMachine, PLUGINS, m_sKey, typeof(TestPlugin).Assembly.Location);
		}

		public void Dispose()
		{
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(PLUGINS, true))
				key?.DeleteValue(m_sKey, false);
			foreach (string tab in new[] { "a", "b", "c" })
				Registry.LocalMachine.DeleteSubKeyTree(TABS + @"\" + m_sKey + tab, false);
		}

		PushbuttonPub Create()
		{
			PushbuttonPub pub = new PushbuttonPub();
			Assert.Equal(pbResult.pbSuccess, pub.CreateNoApp(m_sKey));
			return pub;
		}

		/// <summary>
		/// Registers a tab as GUITap reads it: the value names are the SDK's own.
		/// </summary>
		void RegisterTab(string pKey, int pOrder, Type pTab)
		{
			Support.Set(Registry.LocalMachine, TABS + @"\" + m_sKey + pKey, "Order", pOrder.ToString(),
				StringDecoder.Decode("\n;.2"), pTab.Assembly.Location, StringDecoder.Decode("\u0014;7?"), pTab.FullName);
		}

		[Fact]
		public void GUITap_shows_the_registered_tabs_in_order_leaving_out_one_that_fails()
		{
			// Tabs left registered by other runs would be shown too.
			Registry.LocalMachine.DeleteSubKeyTree(TABS, false);
			RegisterTab("a", 2, typeof(SecondTab));
			RegisterTab("b", 1, typeof(BrokenTab));
			RegisterTab("c", 0, typeof(FirstTab));
			PushbuttonPub pub = Create();
			string[] captions = null;
			Support.WhileShown(() => Assert.Equal((int)DialogResult.Cancel, pub.GUI.ShowAllTabs(0, 0)),
				form => captions = ((TabsDialog)form).tabControl.TabPages.Cast<TabPage>().Select(p => p.Text).ToArray());
			Assert.Equal(new[] { "First", "Second" }, captions);
		}

		[Fact]
		public void SetNativeApp_with_an_unknown_application_key_fails_cleanly()
		{
			typeof(PushbuttonPub).GetField("msgBox", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
			PushbuttonPub pub = new PushbuttonPub();
			Assert.Equal(pbResult.pbCreateNativeAppPluginFailed, pub.SetNativeApp(m_sKey + "x", new object()));
			Assert.Null(pub.Plugin);
			Assert.Null(pub.GUI);
			Assert.Null(pub.Batch);
			PushbuttonPub.ShowHelp(null, 1);	// the message boxes are there all the same
		}

		[Fact]
		public void Licence_refusal_reaches_ShowRegister_and_the_About_dialog()
		{
			const int CODE = 7;
			Assert.False(PushbuttonPub.ShowRegister(0, CODE));
			string unregistered = PushbuttonPub.GetSerialNumber(CODE);
			Assert.NotEqual("", unregistered);
			PushbuttonPub pub = Create();
			Support.WhileShown(() => pub.GUI.ShowAbout(0, CODE), form => {
				Button register = Support.Field<Button>(form, "buttonRegister");
				Label serial = Support.Field<Label>(form, "labelSerialNumber");
				Assert.Equal("Version History:", Support.Field<Label>(form, "labelHistory").Text);
				Assert.Equal(new Mirilix.Brewery.Utilities().Version, Support.Field<Label>(form, "labelTitle").Text);
				Assert.True(register.Enabled);
				Assert.Equal(unregistered, serial.Text);
				// Register asks the stand-in again, which refuses again.
				register.PerformClick();
				Assert.True(register.Enabled);
				Assert.Equal(unregistered, serial.Text);
			});
		}
	}
}
