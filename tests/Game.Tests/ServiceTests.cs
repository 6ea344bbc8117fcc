using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>Saved data, the pack info from the server, bundles and their cache, sound channels, files.</summary>
public class ServiceTests
{
	static int Price()
	{
		return GlobalGameData.Instance.GetGamePackData(GamePackType.N6_color).chargePrice;
	}

	[Fact]
	public void ANewerPackInfoFromTheServerIsAppliedAndKept()
	{
		using (Play p = new Play()) {
			string text = File.ReadAllText(Path.Combine(Host.DataRoot, "..", "stubs", "Server", "www", "gamepackinfo.txt"));
			p.Server.Overrides["gamepackinfo.txt"] = (Encoding.UTF8.GetBytes(text.Replace("\"price\":360", "\"price\":480")), System.DateTime.UtcNow);
			p.Start();
			p.UntilPart(ePart.Title);
			Assert.Equal(480, Price());
			Assert.Contains("480", PlayerPrefs.GetString("Json_GPLD", ""));
			p.Start(online: false);
			p.UntilPart(ePart.Title);
			Assert.Equal(480, Price());
		}
	}

	[Fact]
	public void OfflineTheShippedPackInfoStands()
	{
		using (Play p = new Play(online: false)) {
			p.UntilPart(ePart.Title);
			Assert.Equal(360, Price());
			Assert.Equal("", PlayerPrefs.GetString("Json_GPLD", ""));
		}
	}

	[Fact]
	public void ADownloadedBundleIsCachedAndLoadsAMissingOneFails()
	{
		using (Play p = new Play()) {
			p.UntilPart(ePart.Title);
			AssetBundleController abc = AssetBundleController.Instance;
			abc.StartCoroutine(abc.Download(AssetBundleID.Pack_6));
			p.Until(() => !abc.IsDownloading(AssetBundleID.Pack_6));
			Assert.Equal(1, abc.GetDownloadResult(AssetBundleID.Pack_6));
			Assert.True(abc.IsCached(AssetBundleID.Pack_6));
			abc.StartCoroutine(abc.LoadAsync(AssetBundleID.Pack_6, "item5/Action.prefab"));
			Host.Run(0.5f);
			Assert.True(abc.GetLoadObject(AssetBundleID.Pack_6, "item5/Action.prefab") != null);
			abc.StartCoroutine(abc.Download(AssetBundleID.Pack_0));
			p.Until(() => !abc.IsDownloading(AssetBundleID.Pack_0));
			Assert.Equal(-1, abc.GetDownloadResult(AssetBundleID.Pack_0));
			Assert.False(abc.IsCached(AssetBundleID.Pack_0));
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
			Assert.NotEqual(first & 0xff, second & 0xff);
			Host.Run(0.5f);
			Assert.True(sc.IsPlay_PlayID(eSoundType.SE, first) && sc.IsPlay_PlayID(eSoundType.SE, second));
			Host.Run(0.6f);
			Assert.False(sc.IsPlay_SoundID(eSoundType.SE, eSoundPart.Part_Common, eSoundID.ID_0));
		}
	}

	[Fact]
	public void EncryptedFilesRoundTrip()
	{
		using (Play p = new Play()) {
			string path = FileUtility.GetPathUserData("test.dat");
			byte[] bytes = Encoding.UTF8.GetBytes("いろ,colour");
			Assert.True(FileUtility.SaveBytesFile(path, bytes));
			Assert.NotEqual(bytes, File.ReadAllBytes(path));
			Assert.Equal(bytes, FileUtility.LoadBytesFile(path));
			Dictionary<string, List<string>> hash = new Dictionary<string, List<string>>();
			hash["pack"] = new List<string> { "N6_color", "8" };
			string hpath = FileUtility.GetPathUserData("hash.dat");
			Assert.True(FileUtility.SaveHashFile(hpath, hash));
			Assert.DoesNotContain("N6_color", File.ReadAllText(hpath));
			Assert.Equal(hash["pack"], FileUtility.LoadHashFile(hpath)["pack"]);
		}
	}
}
