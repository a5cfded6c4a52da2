// Stand-in for the game's entities, items, inventory and workstations that the mod touches; not the game.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Entity
{
	public int entityId;
	public Vector3 position, rotation;
	public Entity AttachedToEntity;
	public bool bPlayerStatsChanged;
	public Vector3 GetPosition() => position;
}

public class EntityAlive : Entity
{
	public Progression Progression = new Progression();
	public EntityBuffs Buffs = new EntityBuffs();
	public Dictionary<PassiveEffects, (float Add, float Perc)> Modifiers = new Dictionary<PassiveEffects, (float, float)>();
	public float Health, Stamina, Food, Water, MaxHealth = 100f, MaxStamina = 100f, MaxFood = 100f, MaxWater = 100f;
	public bool Crouching;
}

public class EntityPlayer : EntityAlive
{
	public int gameStage, lootStage, KilledZombies;
	public float distanceTraveled;
	public int GetHighestPartyLootStage(float _offset, float _bonus) => lootStage;
}

public class EntityPlayerLocal : EntityPlayer
{
	// The camera looks the way the player faces.
	public Camera playerCamera => new Camera { transform = { eulerAngles = rotation } };
}

// Each entity runs the activation command at the index it is handed and returns that index.
public class EntityVehicle : EntityAlive
{
	public Vehicle vehicle = new Vehicle();
	public Vehicle GetVehicle() => vehicle;
	public int OnEntityActivated(int _indexInBlockActivationCommands, EntityAlive _entityFocusing) => _indexInBlockActivationCommands;
}

public class Vehicle
{
	public float fuelLevel;
	public float GetFuelLevel() => fuelLevel;
}

public class EntityDrone : EntityAlive
{
	public int belongsPlayerId;
	public int OnEntityActivated(int _indexInBlockActivationCommands, EntityAlive _entityFocusing) => _indexInBlockActivationCommands;
}

public class EntityTrader : EntityAlive
{
	public int OnEntityActivated(int _indexInBlockActivationCommands, EntityAlive _entityFocusing) => _indexInBlockActivationCommands;
}

public class Inventory
{
	public int publicSlots = 10;
	public int PUBLIC_SLOTS_PLAYMODE => publicSlots;
}

public class MaterialBlock
{
	public string ForgeCategory;
}

public class ItemClass
{
	public static Dictionary<int, ItemClass> list = new Dictionary<int, ItemClass>();
	public string Name;
	public MaterialBlock MadeOfMaterial = new MaterialBlock();
	public float Weight, MeltTimePerUnit;
	public int Stacknumber = 1;
	public bool Gun;
	public bool IsGun() => Gun;
	public bool CanStack() => Stacknumber > 1;
	public float GetWeight() => Weight;
	public static ItemClass GetForId(int _id) => list.TryGetValue(_id, out ItemClass itemClass) ? itemClass : null;

	public static ItemClass GetItemClass(string _name)
	{
		foreach (ItemClass itemClass in list.Values)
			if (itemClass.Name == _name)
				return itemClass;
		return null;
	}
}

public class ItemValue
{
	public int type, Meta, Quality;
	public Dictionary<PassiveEffects, (float Add, float Perc)> Modifiers = new Dictionary<PassiveEffects, (float, float)>();
	public ItemClass ItemClass => ItemClass.GetForId(type);

	// Applies this item's own modifiers of the effect to the value and the percentage handed in.
	public void ModifyValue(EntityAlive _entity, ItemValue _originalItemValue, PassiveEffects _passiveEffect, ref float _originalValue, ref float _perc_value,
		FastTags<TagGroup.Global> _tags, bool _useMods = true, bool _useDurability = false)
		=> EffectManager.Apply(Modifiers, _passiveEffect, ref _originalValue, ref _perc_value);
}

public class ItemStack
{
	public ItemValue itemValue = new ItemValue();
	public int count;
}

// Quality tiers 0 to 6, each with its colour.
public static class QualityInfo
{
	static readonly Color[] colors = { new Color(0.5f, 0.5f, 0.5f), new Color(0.6f, 0.4f, 0.2f), new Color(1f, 0.6f, 0f), new Color(1f, 1f, 0f), new Color(0f, 1f, 0f), new Color(0f, 0.4f, 1f), new Color(0.6f, 0.2f, 1f) };
	public static Color GetQualityColor(int _quality) => colors[Math.Min(Math.Max(_quality, 0), colors.Length - 1)];
}

public class TileEntityWorkstation
{
	string[] materialNames;
	ItemStack[] input, tools;
	bool[] isModuleUsed;
	// Seconds left on the item that each input slot is working on.
	public float[] slotTimers;

	public TileEntityWorkstation(string[] _materialNames, ItemStack[] _input, ItemStack[] _tools, bool[] _isModuleUsed)
	{
		materialNames = _materialNames;
		input = _input;
		tools = _tools;
		isModuleUsed = _isModuleUsed;
		slotTimers = new float[_input.Length];
	}

	public ItemStack[] Input => input;
	public float GetTimerForSlot(int _slot) => slotTimers[_slot];
}
