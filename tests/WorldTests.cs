/*
 * Drives the mod's blood moon push, shared kill handling and asset unload timing through the
 * game's own calls on one shared world, then checks the resulting player buffs, experience, quest
 * kills and unload counts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests : ModTest
{
	/// <summary>
	/// Every test here uses this one world, and each resets the fields it relies on first.
	/// </summary>
	static readonly World world = GameManager.Instance.World;

	static WorldTests()
	{
		// Class 5 is the entity class id that the kill tests pass.
		EntityClass.list[5] = new EntityClass { entityClassName = "zombieBoe" };
	}

	// One player in a world whose AI director is asked at 22:00 of the blood moon day.
	static EntityPlayer BloodMoonNight(float time)
	{
		var player = new EntityPlayer();
		player.Buffs.SetCustomVar("BloodMoon_KillCount", 9f);
		world.Players.Clear();
		world.Players.Add(player);
		world.aiDirector = new AIDirector();
		world.worldTime = 6 * 24000 + 22000;
		(SteelUI.BloodMoonLastValue, SteelUI.BloodMoonLastUpdateTime, Time.time) = (0f, 0f, time);
		// Zeroing the mod's last value and update time just above lets this first check push at
		// once.
		Assert.True(world.aiDirector.BloodMoonComponent.IsBloodMoonTime());
		return player;
	}

	[Fact]
	public void BloodMoonStateIsPushedToPlayers()
	{
		EntityPlayer player = BloodMoonNight(100f);
		// The push sets BloodMoonActive to 1 and resets the kill count from 9 to 0.
		Assert.Equal((1f, 0f), (player.Buffs.GetCustomVar("BloodMoonActive"), player.Buffs.GetCustomVar("BloodMoon_KillCount")));
	}

	// The game asks whether it is blood moon time at that moment of Time.time.
	static void AskAt(float time)
	{
		Time.time = time;
		world.aiDirector.BloodMoonComponent.IsBloodMoonTime();
	}

	[Fact]
	public void BloodMoonPushIsThrottledAndFollowsPlayerCount()
	{
		EntityPlayer player = BloodMoonNight(1000f);
		world.worldTime = 7 * 24000 + 5000;
		// At 1002, 2 s after the push, the morning state is still held back, and at 1004 it goes
		// out.
		AskAt(1002f);
		Assert.Equal(1f, player.Buffs.GetCustomVar("BloodMoonActive"));
		AskAt(1004f);
		Assert.Equal(0f, player.Buffs.GetCustomVar("BloodMoonActive"));
		// No change pushes nothing, yet the clock restarts.
		player.Buffs.SetCustomVar("BloodMoon_KillCount", 5f);
		AskAt(1008f);
		world.Players.Add(new EntityPlayer());
		// The new player is not pushed at 1010, only 2 s after the clock restarted at 1008, but it
		// is pushed at 1012, which resets the kill count.
		AskAt(1010f);
		Assert.Equal(5f, player.Buffs.GetCustomVar("BloodMoon_KillCount"));
		AskAt(1012f);
		Assert.Equal(0f, player.Buffs.GetCustomVar("BloodMoon_KillCount"));
	}

	[Fact]
	public void PartyKillGivesXpAndTellsQuests()
	{
		var player = new EntityPlayerLocal();
		var zombie = new EntityAlive { entityId = 77 };
		world.Entities.Add(zombie);
		QuestEventManager.Current.Kills.Clear();
		GameManager.Instance.SharedKillClient(5, 300, player, 77);
		Assert.Equal((300, true), (player.Progression.Exp, player.bPlayerStatsChanged));
		Assert.Equal((player, zombie), QuestEventManager.Current.Kills.Single());
	}

	[Fact]
	public void PartyKillFallsBackToLocalPlayerOrIsDropped()
	{
		var local = new EntityPlayerLocal();
		GameManager.Instance.myEntityPlayerLocal = local;
		QuestEventManager.Current.Kills.Clear();
		// Without a player or an entity id, the local player gets the experience and the quest
		// kill has no target.
		GameManager.Instance.SharedKillClient(5, 100);
		Assert.Equal(100, local.Progression.Exp);
		Assert.Equal((local, null), QuestEventManager.Current.Kills.Single());
		GameManager.Instance.myEntityPlayerLocal = null;
		GameManager.Instance.SharedKillClient(5, 100);
		// With no local player either, nothing more is recorded.
		Assert.Single(QuestEventManager.Current.Kills);
	}

	[Fact]
	public void BloodMoonRequirementIsFalseWithoutDirector()
	{
		world.aiDirector = null;
		Assert.False(new IsBloodMoon().IsValid());
		world.aiDirector = new AIDirector();
		world.worldTime = 6 * 24000 + 23000;
		Assert.True(new IsBloodMoon().IsValid());
	}

	[Fact]
	public void AssetsAreNeverUnloaded()
	{
		var game = new GameManager();
		Time.deltaTime = 100f;
		for (int frame = 0; frame < 30; frame++)
			game.gmUpdate();
		// Thirty frames of 100 s each leave the unload count at zero.
		Assert.Equal(0, game.assetUnloads);
	}

	[Fact]
	public void UnloadTimerBelow1190KeepsRunning()
	{
		var game = new GameManager();
		Time.deltaTime = 1100f;
		game.gmUpdate();
		Time.deltaTime = 150f;
		game.gmUpdate();
		// A frame of 1100 s followed by one of 150 s yields exactly one unload.
		Assert.Equal(1, game.assetUnloads);
	}
}
