/*
 * Checks the mod's control changes against the stubbed game types. Holding Shift while activating
 * a vehicle, the player's own drone or a trader swaps command 0 for another index. A target bar
 * set to Show ends up players only. Map scrolling and dragging give other results than the stub's
 * plain arithmetic except at the zoom ends. The toolbelt gets 15 slots and an offset that follows
 * the screen width.
 */
using UnityEngine;
using Xunit;

public class ControlTests : ModTest
{
	static readonly EntityPlayerLocal player = new EntityPlayerLocal { entityId = 1 };

	[Fact]
	public void ShiftOpensStorage()
	{
		InputUtils.ShiftKeyPressed = true;
		// The drone counts as the player's own because its belongsPlayerId matches the player's
		// entityId of 1.
		Assert.Equal(9, new EntityVehicle().OnEntityActivated(0, player));
		Assert.Equal(10, new EntityDrone { belongsPlayerId = 1 }.OnEntityActivated(0, player));
		Assert.Equal(1, new EntityTrader().OnEntityActivated(0, player));
	}

	[Fact]
	public void CommandsStayWithoutShiftOrForOthersDrones()
	{
		InputUtils.ShiftKeyPressed = true;
		// Owner 2 is not player 1, so the index stays 0, and a non-zero index such as 3 passes
		// through even with Shift held.
		Assert.Equal(0, new EntityDrone { belongsPlayerId = 2 }.OnEntityActivated(0, player));
		Assert.Equal(3, new EntityVehicle().OnEntityActivated(3, player));
		InputUtils.ShiftKeyPressed = false;
		Assert.Equal(0, new EntityVehicle().OnEntityActivated(0, player));
		Assert.Equal(0, new EntityDrone { belongsPlayerId = 1 }.OnEntityActivated(0, player));
		Assert.Equal(0, new EntityTrader().OnEntityActivated(0, player));
	}

	[Fact]
	public void TargetBarShowsOnlyForPlayers()
	{
		// This stub ignores both arguments and any party and returns the player's own loot stage,
		// while the game's method weighs the party's members and the offset and bonus it is
		// handed.
		var bar = new XUiC_TargetBar { visibility = XUiC_TargetBar.EVisibility.Show, Target = new EntityAlive() };
		bar.Update(0.1f);
		Assert.Equal((XUiC_TargetBar.EVisibility.PlayersOnly, false), (bar.visibility, bar.viewComponent.isVisible));
		bar.Target = new EntityPlayer();
		bar.Update(0.1f);
		Assert.True(bar.viewComponent.isVisible);
	}

	[Fact]
	public void MapZoomSnapsToStepsAndDragsFaster()
	{
		var map = new XUiC_MapArea { targetZoomScale = 3.5f };
		// Plain subtraction would give 2.5 and then 3.5, so the expected 1.5 and 3 show the scroll
		// landing on steps instead.
		map.onMapScrolled(1f);
		Assert.Equal(1.5f, map.targetZoomScale);
		map.onMapScrolled(-1f);
		Assert.Equal(3f, map.targetZoomScale);
		map.DragMap(new Vector2(10f, 0f));
		// The stub's factor alone would move the map by 10 * 0.4719 = 4.72, so the expected 8 is a
		// larger move.
		Assert.Equal(-8f, map.mapPosition.x, 0.001f);
	}

	[Fact]
	public void MapZoomKeepsTheGameValueAtTheEnds()
	{
		var map = new XUiC_MapArea { targetZoomScale = 8f };
		map.onMapScrolled(1f);
		// At both ends the result matches plain subtraction: 8 - 1 = 7 and 0.2 + 0.3 = 0.5.
		Assert.Equal(7f, map.targetZoomScale);
		map.targetZoomScale = 0.2f;
		map.onMapScrolled(-0.3f);
		Assert.Equal(0.5f, map.targetZoomScale);
	}

	[Fact]
	public void ToolbeltHasFifteenSlots()
	{
		// The expected 15 does not follow the publicSlots value of 8.
		Assert.Equal(15, new Inventory { publicSlots = 8 }.PUBLIC_SLOTS_PLAYMODE);
	}

	[Fact]
	public void ToolbeltOffsetFollowsWidthOnly()
	{
		var toolbelt = new XUiC_ToolbeltWindow();
		(Display.main.renderingWidth, Display.main.renderingHeight) = (3440, 1440);
		Assert.Equal("-615", Bind(toolbelt, "ToolbeltOffset"));
		Display.main.renderingHeight = 2000;
		// Raising the height from 1440 to 2000 leaves -615, so only the width moves the offset.
		Assert.Equal("-615", Bind(toolbelt, "ToolbeltOffset"));
		(Display.main.renderingWidth, Display.main.renderingHeight) = (1920, 1080);
		Assert.Equal("-510", Bind(toolbelt, "ToolbeltOffset"));
		string value = null;
		// Other names still reach the stub's getter, which answers false.
		Assert.False(toolbelt.GetBindingValue(ref value, "slots"));
	}
}
