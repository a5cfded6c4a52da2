/*
 * Checks the HUD bindings the mod adds or changes by setting up players, world time, localization,
 * prefs and items in the stubbed game and reading each binding back as text. The cases cover the
 * location panel's stages, day and clock, and the dash shown without a player or a running game.
 * They also cover fixed UI scale prefs, item and equipment stack values, stat bar figures and
 * changes, and the buff list offset. Static state such as XUi.gameRunning, ItemClass.list and
 * GamePrefs lives beyond a single test.
 */
using Xunit;

public class HudTests : ModTest
{
	[Fact]
	public void LocationShowsStagesDayAndTime()
	{
		XUi.gameRunning = true;
		Localization.dictionary["xuiDay"] = "Day";
		// The time is 55084 ticks: 55084 / 24000 = 2 whole days, plus one gives day 3; 55084 /
		// 1000 % 24 = 7 hours; 84 * 60 / 1000 = 5 minutes, so 07:05.
		GameManager.Instance.World.worldTime = 2 * 24000 + 7084;
		var location = new XUiC_Location { LocalPlayer = new EntityPlayerLocal { gameStage = 42, lootStage = 17 } };
		Assert.Equal("42", Bind(location, "gamestage"));
		Assert.Equal("17", Bind(location, "lootstage"));
		Assert.Equal("Day 3", Bind(location, "currentday"));
		Assert.Equal("07:05", Bind(location, "currenttime"));
	}

	[Fact]
	public void BindingsShowDashWithoutPlayerOrRunningGame()
	{
		XUi.gameRunning = false;
		var location = new XUiC_Location { LocalPlayer = new EntityPlayerLocal() };
		// With the game not running, a location with a player still shows a dash, as does one with
		// no player.
		foreach (string name in new[] { "gamestage", "lootstage", "currentday", "currenttime" })
		{
			Assert.Equal("-", Bind(location, name));
			Assert.Equal("-", Bind(new XUiC_Location(), name));
		}
		// A stat bar with no LocalPlayer answers each of these names with a dash.
		foreach (string name in new[] { "statcurrent", "gamestagetitle", "playergamestage", "playerlootstage", "playertraveled", "playerzombiekills", "playermobility",
			"playerxpcolor", "playerxp", "playerxppercent", "playerlevel", "playerxptonextlevel", "playerxpdeficit", "playerstamina", "playerfood", "playerwater",
			"stathealthchange", "statstaminachange", "statwaterchange", "statfoodchange" })
			Assert.Equal("-", Bind(new XUiC_HUDStatBar(), name));
	}

	[Fact]
	public void UiScalePrefsAreFixedAndOthersStored()
	{
		GamePrefs.Set(EnumGamePrefs.OptionsInventorySlotSize, 0.7f);
		GamePrefs.Set(EnumGamePrefs.OptionsCraftingCostIconScale, 0.5f);
		GamePrefs.Set(EnumGamePrefs.OptionsHudSize, 0.8f);
		// Slot size and crafting cost icon scale read back the fixed values 0.95 and 1 whatever
		// was set, while HUD size keeps the 0.8 set.
		Assert.Equal(0.95f, GamePrefs.GetFloat(EnumGamePrefs.OptionsInventorySlotSize));
		Assert.Equal(1f, GamePrefs.GetFloat(EnumGamePrefs.OptionsCraftingCostIconScale));
		Assert.Equal(0.8f, GamePrefs.GetFloat(EnumGamePrefs.OptionsHudSize));
	}

	[Fact]
	public void ItemStackShowsAmmoStackingAndSlot()
	{
		ItemClass.list[101] = new ItemClass { Name = "gunPistol", Gun = true };
		ItemClass.list[102] = new ItemClass { Name = "resourceNail", Stacknumber = 500 };
		var gun = new XUiC_ItemStack { itemStack = new ItemStack { itemValue = { type = 101, Meta = 12 } }, SlotNumber = 4 };
		var nails = new XUiC_ItemStack { itemStack = new ItemStack { itemValue = { type = 102, Meta = 12 } } };
		// The gun's Meta of 12 shows as loaded ammo; the nails carry the same Meta but are not a
		// gun and show 0.
		Assert.Equal("12", Bind(gun, "loadedammo"));
		// A Stacknumber of 1 makes CanStack false, and the nails' 500 makes it true.
		Assert.Equal("false", Bind(gun, "canstack"));
		// SlotNumber 4 is shown as 5.
		Assert.Equal("5", Bind(gun, "slotnumber"));
		Assert.Equal("0", Bind(nails, "loadedammo"));
		Assert.Equal("true", Bind(nails, "canstack"));
	}

	[Fact]
	public void EquipmentStackRefreshesColourAndEmptinessWhileDirty()
	{
		var stack = new XUiC_EquipmentStack { itemValue = new ItemValue { Quality = 3 }, isDirty = true };
		stack.BoundValues["durabilitycolor"] = stack.BoundValues["notempty"] = null;
		stack.Update(0.1f);
		// Quality 3 picks QualityInfo's colour (1, 1, 0), written as 255,255,0,255.
		Assert.Equal("255,255,0,255", stack.BoundValues["durabilitycolor"]);
		Assert.Equal("true", stack.BoundValues["notempty"]);
		stack.itemValue = null;
		stack.Update(0.1f);
		// The stub's Update clears isDirty, so with the item gone the values keep their old text
		// until the stack is marked dirty again.
		Assert.Equal("true", stack.BoundValues["notempty"]);
		stack.isDirty = true;
		stack.Update(0.1f);
		// With no item the colour is 0.5 grey, and 0.5 * 255 = 127.5 is cut to 127.
		Assert.Equal("127,127,127,255", stack.BoundValues["durabilitycolor"]);
		Assert.Equal("false", stack.BoundValues["notempty"]);
		string value = null;
		// The base controller's getter does not answer notempty.
		Assert.False(new XUiController().GetBindingValue(ref value, "notempty"));
	}

	[Fact]
	public void HudStatBarShowsPlayerValues()
	{
		Localization.dictionary["xuiGameStage"] = "Game Stage";
		var player = new EntityPlayerLocal { gameStage = 30, lootStage = 45, distanceTraveled = 2500f, KilledZombies = 12, Stamina = 80.7f, Food = 49.5f, Water = 49.4f };
		player.Modifiers[PassiveEffects.MoveSpeedAggro] = (1.25f, 1f);
		player.Progression.ExpDeficit = 5;
		var bar = new XUiC_HUDStatBar { LocalPlayer = player, Vehicle = new EntityVehicle { vehicle = { fuelLevel = 2.5f } } };
		Assert.Equal("62", Bind(bar, "statcurrent"));
		Assert.Equal("Game Stage", Bind(bar, "gamestagetitle"));
		Assert.Equal("30", Bind(bar, "playergamestage"));
		Assert.Equal("45", Bind(bar, "playerlootstage"));
		// 2500 metres divided by 1000 reads as 2.5 km.
		Assert.Equal("2.5", Bind(bar, "playertraveled"));
		Assert.Equal("12", Bind(bar, "playerzombiekills"));
		// The MoveSpeedAggro modifier adds 1.25, which reads as 125.
		Assert.Equal("125", Bind(bar, "playermobility"));
		// With an XP deficit of 5, the colour differs from the 128,4,128 expected later with none.
		Assert.Equal("150,0,0", Bind(bar, "playerxpcolor"));
		Assert.Equal("5", Bind(bar, "playerxpdeficit"));
		// Stamina 80.7 reads 80 while food 49.5 reads 50 and water 49.4 reads 49, so stamina is
		// cut down and food and water are rounded.
		Assert.Equal("80", Bind(bar, "playerstamina"));
		Assert.Equal("50", Bind(bar, "playerfood"));
		Assert.Equal("49", Bind(bar, "playerwater"));
	}

	[Fact]
	public void XpBindingFillsLevelProgressAndCost()
	{
		var player = new EntityPlayerLocal { Progression = { Level = 4, Exp = 1250, SkillPoints = 2 } };
		var bar = new XUiC_HUDStatBar { LocalPlayer = player };
		Assert.Equal("1250", Bind(bar, "playerxp"));
		// Level 5 costs 5 * 1000 = 5000, and 1250 / 5000 gives 0.25.
		Assert.Equal("0.25", Bind(bar, "playerxppercent"));
		// With 2 skill points set, the level reads 4 with a star.
		Assert.Equal("4*", Bind(bar, "playerlevel"));
		Assert.Equal("5000", Bind(bar, "playerxptonextlevel"));
		Assert.Equal("128,4,128", Bind(bar, "playerxpcolor"));
		// Past the cap the next level costs what the capped one does.
		player.Progression = new Progression { Level = 60, Exp = 15250 };
		Assert.Equal("4", Bind(bar, "playerlevel"));
		Assert.Equal("15000", Bind(bar, "playerxp"));
		Assert.Equal("60", Bind(bar, "playerlevel"));
		// getExpForLevel(60) gives 60000, not the 61000 that level 61 would cost.
		Assert.Equal("60000", Bind(bar, "playerxptonextlevel"));
	}

	[Fact]
	public void StatChangesCarrySignAndClamp()
	{
		var player = new EntityPlayerLocal { Health = 80f, Stamina = 100f, Water = 60f, Food = 90f };
		player.Buffs.SetCustomVar(".healHealthAmountDisplay", 30f);
		player.Buffs.SetCustomVar("$waterAmountAdd", 50f);
		player.Modifiers[PassiveEffects.StaminaReturnPerSec] = (5f, 1f);
		var bar = new XUiC_HUDStatBar { LocalPlayer = player };
		// Health 80 with 30 to heal would reach 110 but is held to MaxHealth 100, so the change is
		// +10.
		Assert.Equal("+10", Bind(bar, "stathealthchange"));
		// Stamina already at its maximum of 100 gains nothing from the regen modifier.
		Assert.Equal("0", Bind(bar, "statstaminachange"));
		Assert.Equal("+10", Bind(bar, "statwaterchange"));
		Assert.Equal("-10", Bind(bar, "statfoodchange"));
		player.Stamina = 70f;
		Assert.Equal("-25", Bind(bar, "statstaminachange"));
		player.Health = 1001f;
		// Health above its maximum gives 0, not a negative change.
		Assert.Equal("0", Bind(bar, "stathealthchange"));
	}

	[Fact]
	public void BuffListMovesUpWhileVehicleOrStealthBarShows()
	{
		XUi.gameRunning = true;
		var ui = new XUi { BuffPopoutList = new XUiC_BuffPopoutList() };
		var player = new EntityPlayerLocal();
		var bar = new XUiC_HUDStatBar { xui = ui, LocalPlayer = player };
		// statvisible goes on to the game's own getter.
		Assert.Equal("true", Bind(bar, "statvisible"));
		// With the bar showing and neither a vehicle nor a crouch, the buff list sits at offset 1;
		// attached to a vehicle it moves to 33.
		Assert.Equal(1, ui.BuffPopoutList.yOffset);
		player.AttachedToEntity = new EntityVehicle();
		Bind(bar, "statvisible");
		Assert.Equal(33, ui.BuffPopoutList.yOffset);
		player.AttachedToEntity = null;
		player.Crouching = true;
		Bind(bar, "statvisible");
		ui.BuffPopoutList.SetYOffset(0);
		// While crouching, setting the offset to 0 still reads 33.
		Assert.Equal(33, ui.BuffPopoutList.yOffset);
		player.Crouching = false;
		Bind(bar, "statvisible");
		// Standing up again returns the offset to 1.
		Assert.Equal(1, ui.BuffPopoutList.yOffset);
	}

	[Fact]
	public void CollectedItemListStaysPut()
	{
		var list = new XUiC_CollectedItemList();
		list.SetYOffset(40);
		// Setting 40 still reads 0.
		Assert.Equal(0, list.yOffset);
	}
}
