// Stand-in for the game's modding API, world, players and rules that the mod touches; not the game.
// Plain state that the host or a test sets, and the few rules the mod's patches act on.
using System;
using System.Collections.Generic;
using UnityEngine;

public interface IModApi
{
	void InitMod(Mod _modInstance);
}

public class Mod
{
}

public class GameManager
{
	public static GameManager Instance = new GameManager();
	public World m_World = new World();
	public World World => m_World;
	public EntityPlayerLocal myEntityPlayerLocal;
	float unloadAssetsDuration;
	public int assetUnloads;

	// Each frame: the unused assets are unloaded once the timer passes 1200 seconds.
	public void gmUpdate()
	{
		unloadAssetsDuration += Time.deltaTime;
		if (unloadAssetsDuration > 1200f)
		{
			unloadAssetsDuration = 0f;
			assetUnloads++;
		}
	}

	// A party member's kill: the game gives the player the XP.
	public void SharedKillClient(int _entityTypeID, int _xp, EntityPlayerLocal _player = null, int _entityID = -1)
	{
		_player.Progression.AddLevelExp(_xp, "_xpFromKill");
	}
}

public class World
{
	public ulong worldTime;
	public AIDirector aiDirector;
	public List<EntityPlayer> Players = new List<EntityPlayer>();
	public List<Entity> Entities = new List<Entity>();
	public List<EntityPlayer> GetPlayers() => Players;
	public Entity GetEntity(int _id) => Entities.Find(e => e.entityId == _id);
}

public class AIDirector
{
	public AIDirectorBloodMoonComponent BloodMoonComponent = new AIDirectorBloodMoonComponent();
}

public class AIDirectorBloodMoonComponent
{
	public int bloodMoonDay = 7;

	// The horde runs from 22:00 of the blood moon day until 04:00 of the next.
	public bool IsBloodMoonTime()
	{
		var (day, hour, _) = GameUtils.WorldTimeToElements(GameManager.Instance.World.worldTime);
		return (day == bloodMoonDay && hour >= 22) || (day == bloodMoonDay + 1 && hour < 4);
	}
}

// The requirement asks the world's AI director.
public class IsBloodMoon
{
	public bool IsValid() => GameManager.Instance.World.aiDirector.BloodMoonComponent.IsBloodMoonTime();
}

public static class GameUtils
{
	// A day is 24000 ticks and an hour 1000; day 1 starts at tick 0.
	public static int WorldTimeToDays(ulong _worldTime) => (int)(_worldTime / 24000UL) + 1;

	public static (int Days, int Hours, int Minutes) WorldTimeToElements(ulong _worldTime)
		=> (WorldTimeToDays(_worldTime), (int)(_worldTime / 1000UL % 24UL), (int)(_worldTime % 1000UL * 60UL / 1000UL));
}

public enum EnumGamePrefs { OptionsInventorySlotSize, OptionsCraftingCostIconScale, OptionsHudSize }

public static class GamePrefs
{
	static readonly Dictionary<EnumGamePrefs, float> values = new Dictionary<EnumGamePrefs, float>();
	public static void Set(EnumGamePrefs _eProperty, float _value) => values[_eProperty] = _value;
	public static float GetFloat(EnumGamePrefs _eProperty) => values.TryGetValue(_eProperty, out float value) ? value : 0f;
}

public static class Localization
{
	public static Dictionary<string, string> dictionary = new Dictionary<string, string>();
	public static string Get(string _key, bool _caseInsensitive = false) => dictionary.TryGetValue(_key, out string text) ? text : _key;
}

public class QuestEventManager
{
	public static QuestEventManager Current = new QuestEventManager();
	public List<(EntityAlive KilledBy, EntityAlive Killed)> Kills = new List<(EntityAlive, EntityAlive)>();
	public void EntityKilled(EntityAlive _killedBy, EntityAlive _killedEntity) => Kills.Add((_killedBy, _killedEntity));
}

public class EntityClass
{
	public static Dictionary<int, EntityClass> list = new Dictionary<int, EntityClass>();
	public string entityClassName;
}

public class Progression
{
	public static int ClampExpCostAtLevel = 60;
	public int Level = 1, Exp, ExpDeficit, SkillPoints;

	// Each level costs 1000 experience more than the one before.
	public int getExpForLevel(float _level) => (int)(_level * 1000f);

	public int AddLevelExp(int _exp, string _cvarXPName)
	{
		Exp += _exp;
		return _exp;
	}
}

public class EntityBuffs
{
	readonly Dictionary<string, float> customVars = new Dictionary<string, float>();
	public float GetCustomVar(string _name) => customVars.TryGetValue(_name, out float value) ? value : 0f;
	public void SetCustomVar(string _name, float _value) => customVars[_name] = _value;
}

public enum PassiveEffects { EntityDetectionRange, MoveSpeedAggro, HealthReturnPerSec, StaminaReturnPerSec, CraftingMeltTime }

public static class EffectManager
{
	// Starts from the value handed in and applies the entity's own modifiers of that effect.
	public static float GetValue(PassiveEffects _passiveEffect, ItemValue _originalItemValue = null, float _originalValue = 0f, EntityAlive _entity = null, object _recipe = null,
		FastTags<TagGroup.Global> _tags = default, bool _calcEquipment = true, bool _calcHoldingItem = true, bool _calcProgression = true, bool _calcBuffs = true,
		bool _calcChallenges = true, int _craftingTier = 1, bool _useMods = true, bool _useDurability = false)
	{
		float perc = 1f;
		if (_entity != null)
			Apply(_entity.Modifiers, _passiveEffect, ref _originalValue, ref perc);
		return _originalValue * perc;
	}

	// A modifier adds to the base value and multiplies the percentage.
	public static void Apply(Dictionary<PassiveEffects, (float Add, float Perc)> _modifiers, PassiveEffects _passiveEffect, ref float _value, ref float _perc)
	{
		if (_modifiers.TryGetValue(_passiveEffect, out var modifier))
		{
			_value += modifier.Add;
			_perc *= modifier.Perc;
		}
	}
}

public static class TagGroup
{
	public class Global { }
}

public struct FastTags<T>
{
	public string[] Tags;
	public static FastTags<T> Parse(string _tags) => new FastTags<T> { Tags = _tags.Split(',') };
}

// The world's offset from the render origin.
public static class Origin
{
	public static Vector3 position;
}

public static class InputUtils
{
	public static bool ShiftKeyPressed;
}

public static class StringExtensions
{
	public static bool EqualsCaseInsensitive(this string _a, string _b) => string.Equals(_a, _b, StringComparison.OrdinalIgnoreCase);
}
