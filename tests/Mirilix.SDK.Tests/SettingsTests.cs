/*
 * Exercises the settings types: JobOpts saved to and loaded from files under
 * Brewery.JobOptions.Folder, the order and registry storage of Media, DataHash's typed reads and
 * snapshots, and Units conversion and formatting. Printer names start with this instance's GUID
 * name, so Dispose can find and delete their job options folders by prefix; it also removes the
 * whole media key. Two tests run under de-DE to show that numbers are kept with a dot whatever the
 * current culture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace Mirilix.SDK.Tests
{
	/// <summary>
	/// JobOpts, Media, DataHash and Units. Job options files go under printer names of this test;
	/// media under Media.REG_KEY_MEDIA (HKCU). Both are removed afterwards.
	/// </summary>
	public sealed class SettingsTests : IDisposable
	{
		/// <summary>
		/// Every folder whose name starts with this name is deleted in Dispose, which also covers
		/// the " Plus" and " Plus 2" folders the FindBest test makes.
		/// </summary>
		readonly string m_sPrinter = "SdkTests" + Guid.NewGuid().ToString("N");

		public void Dispose()
		{
			if (Directory.Exists(Brewery.JobOptions.Folder))
				foreach (string dir in Directory.GetDirectories(Brewery.JobOptions.Folder, m_sPrinter + "*"))
					Directory.Delete(dir, true);
			Registry.CurrentUser.DeleteSubKeyTree(Media.REG_KEY_MEDIA, false);
		}

		/// <summary>
		/// Job options saved under pPrinter with the resolution pResolution; returns their file.
		/// </summary>
		string SaveJobOpts(string pPrinter, int pResolution)
		{
			JobOpts opts = new JobOpts();
			opts.FindBest(pPrinter);
			opts.ImageResolution = pResolution;
			Assert.True(opts.Save());
			// Returns the path the tests expect Save to use: a folder named after the printer that
			// holds <printer>.xml.
			return Path.Combine(Brewery.JobOptions.Folder, pPrinter, pPrinter + ".xml");
		}

		[Fact]
		public void JobOpts_are_found_saved_reloaded_and_copied()
		{
			JobOpts opts = new JobOpts();
			// FindBest returns true even for a name with no saved options yet.
			Assert.True(opts.FindBest(m_sPrinter));
			opts.ImageResolution = 150;
			opts.Orient = 1;
			opts.SetPageTransparentcy("Multiply", 0.5);
			Assert.True(opts.Save());
			JobOpts copy = opts.Copy();
			copy.ImageResolution = 600;
			opts.ImageResolution = 72;
			// Reload throws away the unsaved 72 and reads back 150. The copy is separate and keeps
			// its own 600.
			opts.Reload();
			Assert.Equal(150, opts.ImageResolution);
			Assert.Equal(600, copy.ImageResolution);

			JobOpts loaded = new JobOpts();
			Assert.True(loaded.Load(m_sPrinter, m_sPrinter));
			// Orient 1 and the Multiply transparency at 0.5 come back as Orient 1, BlendMode 1 and
			// BlendAlpha 0.5. LineMergeOn reads true though this test never sets it.
			Assert.Equal(new object[] { 150, 1, 1, 0.5, true },
				new object[] { loaded.ImageResolution, loaded.Orient, loaded.BlendMode, loaded.BlendAlpha, loaded.LineMergeOn });
		}

		[Fact]
		public void JobOpts_FindBest_takes_the_nearest_printer_name_and_Load_misses_unknown_ones()
		{
			// In the folder of "<printer> Plus 2": options named "<printer>" and "<printer> Plus".
			string dir = Directory.CreateDirectory(Path.Combine(Brewery.JobOptions.Folder, m_sPrinter + " Plus 2")).FullName;
			File.Copy(SaveJobOpts(m_sPrinter, 100), Path.Combine(dir, m_sPrinter + ".xml"));
			File.Copy(SaveJobOpts(m_sPrinter + " Plus", 200), Path.Combine(dir, m_sPrinter + " Plus.xml"));
			JobOpts opts = new JobOpts();
			Assert.True(opts.FindBest(m_sPrinter + " Plus 2"));
			// Resolution 200 shows that the " Plus" options were chosen over the plain ones, the
			// name closer to " Plus 2".
			Assert.Equal(200, opts.ImageResolution);

			// Load misses both by printer and option name and by a file path that does not exist.
			Assert.False(new JobOpts().Load(m_sPrinter, "none"));
			Assert.False(new JobOpts().Load(Path.Combine(dir, "none.xml")));
		}

		[Fact]
		public void Media_sort_by_form_then_width_height_and_name()
		{
			// Sizes are in millimetres: 215.9 x 279.4 is 8.5 x 11 inches at 25.4 mm each.
			Media letter = new Media("ANSI_A_(8.50_x_11.00_Inches)", "ANSI A (8.50 x 11.00 Inches)", 215.9, 279.4, true);
			Media custom = new Media("Custom", "Custom", 100, 100, true);
			Media a4 = new Media("ISO_A4_(210.00_x_297.00_MM)", "ISO A4 (210.00 x 297.00 MM)", 210, 297, true);
			Media a4Named = new Media("ISO_A4_Z", "iso a4 (210.00 x 297.00 MM)", 210, 297, true);
			Media a4Long = new Media("ISO_A4_(210.00_x_400.00_MM)", "ISO A4 (210.00 x 400.00 MM)", 210, 400, true);
			Media a4Wide = new Media("ISO_A4_(297.00_x_210.00_MM)", "ISO A4 (297.00 x 210.00 MM)", 297, 210, true);
			Media unnamed = new Media("Unnamed", "", 100, 100, true);	// no form name: first
			ArrayList list = new ArrayList { a4Wide, a4Named, custom, a4Long, unnamed, a4, letter };
			list.Sort();
			// ANSI, then Custom, then ISO. Within the ISO entries width orders first (210 before
			// 297), then height (297 before 400), and a4 and a4Named, equal in size, are told
			// apart by name.
			Assert.Equal(new object[] { unnamed, letter, custom, a4, a4Named, a4Long, a4Wide }, list.ToArray());
			// Custom, whose names carry no unit, has Unknown units.
			Assert.Equal(new[] { MediaUnits.Inches, MediaUnits.Unknown, MediaUnits.Millimeters }, new[] { letter.Units, custom.Units, a4.Units });
		}

		[Fact]
		public void Media_saved_to_the_registry_are_read_back_by_their_key_names()
		{
			// Emptying the key first means only the two media saved here are read back.
			Registry.CurrentUser.DeleteSubKeyTree(Media.REG_KEY_MEDIA, false);
			Media[] saved = {
				new Media("ANSI_A_(8.50_x_11.00_Inches)", "ANSI A (8.50 x 11.00 Inches)", 215.9, 279.4, true),
				new Media("ISO_A3_(297.00_x_420.00_MM)", "ISO A3 (297.00 x 420.00 MM)", 297, 420.5, false) };
			foreach (Media media in saved)
				media.Save();

			// As AcadPageSetup.MediaList reads them: a Media for each key name, sorted.
			ArrayList read = new ArrayList();
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(Media.REG_KEY_MEDIA))
				foreach (string name in key.GetSubKeyNames())
					read.Add(new Media(name));
			// Sorting puts ANSI before ISO, the same order as saved.
			read.Sort();
			Assert.Equal(saved.Length, read.Count);
			for (int i = 0; i < saved.Length; i++)
			{
				Media media = (Media)read[i];
				// Mono gives the key names in lower case.
				Assert.Equal(saved[i].MediaName, media.MediaName, true);
				Assert.Equal(new object[] { saved[i].LocalName, saved[i].Width, saved[i].Height, saved[i].Display, saved[i].Units },
					new object[] { media.LocalName, media.Width, media.Height, media.Display, media.Units });
			}
		}

		[Fact]
		public void DataHash_reads_typed_values_and_strings_alike_in_any_culture()
		{
			using (new CultureScope("de-DE"))
			{
				DataHash hash = new DataHash();
				hash.Set("int", 3);
				hash.Set("text", "2.5");
				hash.Set("word", "True");
				hash.SetString("flag", true);
				hash.SetString("double", 1.25);
				// The int 3 reads as "3", 3.0 and true.
				Assert.Equal(new object[] { "3", 3.0, true }, new object[] { hash.GetString("int"), hash.GetDouble("int"), hash.GetBool("int") });
				// The text "2.5" parsed with a dot gives 2.5 even under de-DE, where a comma is
				// the decimal separator; read as an int it gives 2.
				Assert.Equal(new object[] { 2, 2.5, true }, new object[] { hash.GetInt("text"), hash.GetDouble("text"), hash.GetBool("text") });
				Assert.True(hash.GetBool("word"));
				// SetString stores true as "1", which then reads as 1 and true.
				Assert.Equal(new object[] { "1", 1, true }, new object[] { hash.Get("flag"), hash.GetInt("flag"), hash.GetBool("flag") });
				// 1.25 is stored as "1.25" with a dot, not de-DE's comma.
				Assert.Equal(new object[] { "1.25", 1.25 }, new object[] { hash.Get("double"), hash.GetDouble("double") });
				// A missing key reads as null, 0 and false rather than throwing.
				Assert.Equal(new object[] { null, 0, false }, new object[] { hash.GetString("none"), hash.GetInt("none"), hash.GetBool("none") });
			}
		}

		[Fact]
		public void DataHash_RestoreSettings_goes_back_to_the_last_UpdateSettings()
		{
			DataHash hash = new DataHash();
			hash.Set("a", 1);
			// UpdateSettings takes a snapshot. RestoreSettings brings back exactly that snapshot
			// and drops keys added since, such as b.
			hash.UpdateSettings();
			hash.Set("a", 2);
			hash.Set("b", 3);
			hash.RestoreSettings();
			Assert.Equal(1, hash.Get("a"));
			Assert.Null(hash.Get("b"));
			// Changes after a restore leave the kept values alone.
			hash.Set("a", 4);
			// A second restore still gives 1, so neither the first restore nor the later Set
			// replaced the snapshot.
			hash.RestoreSettings();
			Assert.Equal(1, hash.Get("a"));
		}

		[Fact]
		public void Units_convert_both_ways_and_format_for_the_unit()
		{
			// Numbers stay as the settings keep them, whatever the culture.
			using (new CultureScope("de-DE"))
			{
				Units units = new Units();
				List<Units.BbUnits> changes = new List<Units.BbUnits>();
				// Raised before the change, once for each change.
				units.OnUnitsChanged += delegate(Units.BbUnits pNew) { changes.Add(pNew); Assert.Equal(Units.BbUnits.inch, units.Unit); };
				// While Unit is inch, its starting value, the base is inch. 1 inch to mm gives
				// "25.40" and 50.8 mm to base gives "2.000": mm texts get two decimals, inch texts
				// three.
				Assert.Equal("25.40", units.ConvertFromBaseUnit("1", Units.BbUnits.mm));
				Assert.Equal("2.000", units.ConvertToBaseUnit("50.8", Units.BbUnits.mm));
				// Empty text passes through as empty.
				Assert.Equal("", units.ConvertToBaseUnit("", Units.BbUnits.mm));
				units.Unit = Units.BbUnits.mm;
				// Setting the same unit again raises no event, so changes holds a single entry.
				units.Unit = Units.BbUnits.mm;
				Assert.Equal(new[] { Units.BbUnits.mm }, changes.ToArray());
				// After the switch the base is mm: 50.8 mm comes out as 2.0 inches, and 2 inches
				// goes to base as "50.80".
				Assert.Equal(2.0, units.ConvertFromBaseUnit(50.8, Units.BbUnits.inch), 9);
				Assert.Equal("50.80", units.ConvertToBaseUnit("2", Units.BbUnits.inch));

				TextBox box = new TextBox { Text = "3.14159" };
				// Rounds to the current unit's decimals: mm gives "3.14". Formatting for inch then
				// pads that already rounded text to "3.140".
				units.FormatTextBox(ref box);
				Assert.Equal("3.14", box.Text);
				units.FormatTextBox(ref box, Units.BbUnits.inch);
				Assert.Equal("3.140", box.Text);
				// The texts the page setup tab's units list holds.
				Assert.Equal(new[] { "Inches", "Millimeters" }, new[] { units.UnitText(Units.BbUnits.inch), units.UnitText(Units.BbUnits.mm) });
			}
		}
	}
}
