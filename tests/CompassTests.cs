using System.Linq;
using UnityEngine;
using Xunit;

public class CompassTests : ModTest
{
	static readonly Color white = new Color(1f, 1f, 1f);

	static NavObject Marker(float x, float z, NavObjectCompassSettings settings = null, bool active = true)
		=> new NavObject { NavObjectClass = new NavObjectClass { CompassSettings = settings ?? new NavObjectCompassSettings { SpriteName = "marker", Color = white } }, position = new Vector3(x, 0f, z), IsActive = active };

	// The player stands at (100, 100) facing +z on a compass 600 wide, which draws the markers.
	static UISprite[] Draw(int sprites, params NavObject[] markers)
	{
		Origin.position = new Vector3(40f, 0f, -20f);
		GameManager.Instance.myEntityPlayerLocal = new EntityPlayerLocal { position = new Vector3(100f, 0f, 100f) };
		NavObjectManager.Instance.NavObjectList = markers.ToList();
		var compass = new XUiC_CompassWindow { xui = new XUi(), viewComponent = { Size = new Vector2(600f, 40f) } };
		compass.waypointSpriteList.AddRange(Enumerable.Range(0, sprites).Select(_ => new UISprite { color = white }));
		compass.Update(0.1f);
		return compass.waypointSpriteList.ToArray();
	}

	[Fact]
	public void MarkersArePlacedByAngleAndHiddenOrPinnedBehind()
	{
		var clamped = new NavObjectCompassSettings { SpriteName = "marker", Color = white, IconClamped = true };
		UISprite[] sprites = Draw(4, Marker(100f, 150f), Marker(150f, 150f), Marker(90f, 50f, clamped), Marker(100f, 50f));
		Assert.Equal(0f, sprites[0].transform.localPosition.x, 0.5f);
		Assert.Equal(150f, sprites[1].transform.localPosition.x, 0.5f);
		Assert.Equal(-16f, sprites[1].transform.localPosition.y);
		Assert.Equal(-300f, sprites[2].transform.localPosition.x);
		Assert.Equal(Color.clear, sprites[3].color);
		Assert.Equal(("marker", "UIAtlas", 22), (sprites[0].spriteName, sprites[0].atlas.name, sprites[0].width));
	}

	[Fact]
	public void DistanceLimitsHotZoneSpritePoolAndFade()
	{
		// 50 away is too far and 5 too near; only the one 30 away is drawn.
		var limited = new NavObjectCompassSettings { SpriteName = "limited", Color = white, MaxDistance = 40f, MinDistance = 10f };
		UISprite[] sprites = Draw(2, Marker(100f, 150f, limited), Marker(100f, 105f, limited), Marker(100f, 130f, limited));
		Assert.Equal(("limited", null), (sprites[0].spriteName, sprites[1].spriteName));

		// Inside its hot zone a marker pulses at the edge instead of its own icon.
		Time.time = 0.125f;
		var zone = new NavObjectCompassSettings { SpriteName = "zombie", Color = white, HotZone = new NavObjectCompassSettings.HotZoneSettings {
			HotZoneType = NavObjectCompassSettings.HotZoneSettings.HotZoneTypes.Custom, CustomDistance = 20f, SpriteName = "hot", Color = white } };
		sprites = Draw(2, Marker(100f, 110f, zone));
		Assert.Equal(("hot", 34, new Vector3(300f, -24f)), (sprites[0].spriteName, sprites[0].width, sprites[0].transform.localPosition));
		Assert.Equal(new Color(1f, 0.5f, 0.5f), sprites[0].color);
		Assert.Null(sprites[1].spriteName);

		// With vertical icons too, it may take the last free sprite.
		zone.ShowVerticalCompassIcons = true;
		sprites = Draw(1, Marker(100f, 110f, zone));
		Assert.Equal("hot", sprites[0].spriteName);

		// With one sprite, the second marker is not drawn over the first.
		sprites = Draw(1, Marker(100f, 150f), Marker(150f, 150f));
		Assert.Equal(0f, sprites[0].transform.localPosition.x, 0.5f);

		// An inactive marker at a fifth of full size fades no lower than MinFadePercent.
		var fading = new NavObjectCompassSettings { SpriteName = "fading", Color = white, MaxDistance = 100f, MinFadePercent = 0.5f };
		sprites = Draw(1, Marker(100f, 180f, fading, false));
		Assert.Equal((4, new Color(0.5f, 0.5f, 0.5f, 0.5f)), (sprites[0].width, sprites[0].color));
	}
}
