/*
 * Tests three services through the Play harness: pack info from the server replacing the shipped
 * copy and persisting in PlayerPrefs, FileUtility save files that round-trip but are not stored as
 * plain text, and SoundControl's handling of SE channels, clip ends and fade-outs. Each test runs
 * inside a Play that is disposed at the end, and restarts within one test go through Start,
 * optionally offline.
 */
using UnityEngine;
using Xunit;

/// <summary>The pack info from the server and its saved copy, sound channels, the encrypted save files.</summary>
public class ServiceTests
{
	/// <summary>
	/// Reads the live GlobalGameData, so it reflects whichever pack info was applied last: shipped,
	/// served or saved.
	/// </summary>
	static int Price()
	{
		return GlobalGameData.Instance.GetGamePackData(GamePackType.N6_color).chargePrice;
	}

	[Fact]
	public void OfflineTheShippedPackInfoStandsAndANewerOneFromTheServerIsAppliedAndKept()
	{
		using (Play p = new Play(online: false)) {
			p.UntilPart(ePart.Title);
			// On an offline first start the shipped price of 360 holds and nothing has been saved
			// under the key yet.
			Assert.Equal(360, Price());
			Assert.Equal("", PlayerPrefs.GetString("Json_GPLD", ""));
			// From here the server offers pack info whose price field reads 480 instead of 360.
			p.ServePackInfo("\"price\":360", "\"price\":480");
			p.Start();
			p.UntilPart(ePart.Title);
			Assert.Equal(480, Price());
			Assert.Contains("480", PlayerPrefs.GetString("Json_GPLD", ""));
			// An offline start that still shows 480 proves the saved copy is read ahead of the
			// shipped one.
			p.Start(online: false);
			p.UntilPart(ePart.Title);
			Assert.Equal(480, Price());
		}
	}

	[Fact]
	public void SavedFilesLoadBackAndAreNotPlainOnDisk()
	{
		using (Play p = new Play(online: false)) {
			string bytesPath = FileUtility.GetPathUserData("save.dat"), hashPath = FileUtility.GetPathUserData("hash.txt");
			byte[] data = System.Text.Encoding.UTF8.GetBytes("pack6,item3,cleared");
			// The round trip must return the same bytes, while the raw file text must not contain
			// the plain words.
			Assert.True(FileUtility.SaveBytesFile(bytesPath, data));
			Assert.Equal(data, FileUtility.LoadBytesFile(bytesPath));
			Assert.DoesNotContain("pack6", System.IO.File.ReadAllText(bytesPath));
			// A dictionary of string lists round-trips too, compared entry by entry, with lists of
			// different lengths.
			var hash = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> {
				{ "N6_color", new System.Collections.Generic.List<string> { "1", "2020/05/01" } },
				{ "N0_otamesi", new System.Collections.Generic.List<string> { "0" } },
			};
			Assert.True(FileUtility.SaveHashFile(hashPath, hash));
			Assert.Equal(hash, FileUtility.LoadHashFile(hashPath));
			Assert.DoesNotContain("N6_color", System.IO.File.ReadAllText(hashPath));
			// A file that does not exist loads as null rather than throwing.
			Assert.Null(FileUtility.LoadBytesFile(FileUtility.GetPathUserData("missing.dat")));
		}
	}

	[Fact]
	public void ASoundTakesAFreeChannelAndEndsWithItsClip()
	{
		using (Play p = new Play()) {
			p.UntilPart(ePart.Title);
			SoundControl sc = SoundControl.Instance;
			int first = sc.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_0);
			int second = sc.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_0);
			// Only the low byte of each play ID is compared; it must differ, so a second play of
			// the same clip does not reuse the first's slot.
			Assert.NotEqual(first & 0xff, second & 0xff);
			Host.Run(0.5f);
			Assert.True(sc.IsPlay_PlayID(eSoundType.SE, first) && sc.IsPlay_PlayID(eSoundType.SE, second));
			// Both still play at 0.5 s and neither plays by 1.1 s, which ties the check to the
			// clip's length.
			Host.Run(0.6f);
			Assert.False(sc.IsPlay_SoundID(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_0));

			// A fade-out at half master volume starts from the level heard, not below it.
			sc.SetMasterVolume(eSoundType.SE, 0.5f);
			int faded = sc.Play(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_0);
			Host.Frame();
			AudioSource src = Play.Playing("se_decide");
			float heard = src.volume;
			sc.Stop_PlayID(eSoundType.SE, faded, 0.5f);
			Host.Frame();
			// With master volume 0.5 the heard level is about 0.5, so one frame into a 0.5 s fade
			// the volume must lie between 0.45 and 0.5.
			Assert.InRange(src.volume, heard * 0.9f, heard);
		}
	}
}
