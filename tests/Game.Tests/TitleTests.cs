using UnityEngine;
using Xunit;

/// <summary>The start: Logo, Title and the ways out of Title.</summary>
public class TitleTests
{
	[Fact]
	public void BootsThroughLogoToTitle()
	{
		using (Play p = new Play()) {
			p.Until(() => p.Part == ePart.Logo);
			float start = Time.time;
			p.Until(() => p.Part == ePart.Title);
			// The logo's 2 s animation, then 1 s fade-in and 1 s hold of the cp2 sprite.
			Assert.True(Time.time - start >= 4f, "Title came after " + (Time.time - start) + " s");
		}
	}
}
