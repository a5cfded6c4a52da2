// Stand-in for the game's XUi windows, their controllers, views and models, and the compass's nav
// objects, as far as the mod touches them; not the game. Each controller's own getter answers only
// the names it knows and returns false for the rest.
using System.Collections.Generic;
using UnityEngine;

public class XUi
{
	public static bool gameRunning;
	public static bool IsGameRunning() => gameRunning;
	public XUiC_BuffPopoutList BuffPopoutList;
	readonly Dictionary<string, UIAtlas> atlases = new Dictionary<string, UIAtlas>();

	// The atlas of that name, which holds the sprite.
	public UIAtlas GetAtlasByName(string _atlasName, string _spriteName)
	{
		if (!atlases.TryGetValue(_atlasName, out UIAtlas atlas))
			atlases[_atlasName] = atlas = new UIAtlas { name = _atlasName };
		return atlas;
	}
}

public class XUiView
{
	public bool isVisible;
	public Vector2 Size;
}

public class XUiV_Label
{
	public bool IsVisible;
	public string Text;
}

public class XUiController
{
	public XUi xui;
	public XUiView viewComponent = new XUiView();
	public XUiView ViewComponent => viewComponent;
	public List<XUiController> Children = new List<XUiController>();
	// The names bound on this controller's view, with the value each last showed.
	public Dictionary<string, string> BoundValues = new Dictionary<string, string>();

	// A controller's frame updates each of its children.
	public virtual void Update(float _dt)
	{
		for (int i = 0; i < Children.Count; i++)
			Children[i].Update(_dt);
	}

	public virtual bool GetBindingValue(ref string _value, string _bindingName) => false;

	public void RefreshBindings(bool _forceAll)
	{
		foreach (string name in new List<string>(BoundValues.Keys))
		{
			string value = null;
			if (GetBindingValue(ref value, name))
				BoundValues[name] = value;
		}
	}
}

public class XUiC_Location : XUiController
{
	public EntityPlayerLocal LocalPlayer;
	public override bool GetBindingValue(ref string _value, string _bindingName) => false;
}

public class XUiC_ItemStack : XUiController
{
	public ItemStack itemStack;
	public int SlotNumber;
	public XUiV_Label timer = new XUiV_Label();
	public override bool GetBindingValue(ref string _value, string _bindingName) => false;
}

public class XUiC_EquipmentStack : XUiController
{
	public ItemValue itemValue;
	public bool isDirty;

	public override void Update(float _dt)
	{
		base.Update(_dt);
		isDirty = false;
	}
}

public enum HUDStatTypes { VehicleFuel }

public class XUiC_HUDStatBar : XUiController
{
	public HUDStatTypes statType;
	public EntityPlayerLocal LocalPlayer;
	public EntityVehicle Vehicle;

	public override bool GetBindingValue(ref string value, string bindingName)
	{
		if (bindingName != "statvisible")
			return false;
		value = LocalPlayer != null ? "true" : "false";
		return true;
	}
}

public class XUiC_BuffPopoutList : XUiController
{
	public int yOffset;
	public void SetYOffset(int _yOffset) => yOffset = _yOffset;
}

public class XUiC_CollectedItemList : XUiController
{
	public int yOffset;
	public void SetYOffset(int _yOffset) => yOffset = _yOffset;
}

public class XUiC_ToolbeltWindow : XUiController
{
	public override bool GetBindingValue(ref string value, string bindingName) => false;
}

public class XUiC_TargetBar : XUiController
{
	public enum EVisibility { Show, PlayersOnly }
	public EVisibility visibility;
	public EntityAlive Target;

	// The bar shows while it has a target; set to players only, just for a player.
	public override void Update(float _dt)
	{
		base.Update(_dt);
		viewComponent.isVisible = Target != null && (visibility == EVisibility.Show || Target is EntityPlayer);
	}
}

public class XUiC_MapArea : XUiController
{
	public float targetZoomScale = 1f;
	public Vector2 mapPosition;

	// Scrolling in lowers the target zoom scale, scrolling out raises it.
	public void onMapScrolled(float _delta) => targetZoomScale -= _delta;

	public void DragMap(Vector2 _delta) => mapPosition = mapPosition - _delta * 0.47191012f;
}

public class XUiC_WorkstationMaterialInputGrid : XUiController
{
	public XUiM_Workstation workstationData;
	public XUiController[] itemControllers;
	public override void Update(float _dt) => base.Update(_dt);
}

public class XUiM_Workstation
{
	public TileEntityWorkstation TileEntity;
}

public class XUiC_CompassWindow : XUiController
{
	public List<UISprite> waypointSpriteList = new List<UISprite>();

	// Each frame the markers are drawn for the local player, filling the sprite pool from its start.
	public override void Update(float _dt)
	{
		base.Update(_dt);
		int waypointSpriteIndex = 0;
		updateNavObjects(GameManager.Instance.myEntityPlayerLocal, ref waypointSpriteIndex);
	}

	// The game's own marker drawing, which the mod replaces.
	void updateNavObjects(EntityPlayerLocal localPlayer, ref int waypointSpriteIndex)
	{
	}
}

public static class XUiM_Player
{
	public static FastTags<TagGroup.Global> playerFastTags = FastTags<TagGroup.Global>.Parse("player");
	public static float GetKMTraveled(EntityPlayer _player) => _player.distanceTraveled / 1000f;
	public static int GetZombieKills(EntityPlayer _player) => _player.KilledZombies;
	public static int GetLevel(EntityPlayer _player) => _player.Progression.Level;
	public static float GetLevelPercent(EntityPlayer _player) => (float)_player.Progression.Exp / _player.Progression.getExpForLevel(_player.Progression.Level + 1);
	public static float GetHealth(EntityPlayer _player) => _player.Health;
	public static float GetMaxHealth(EntityPlayer _player) => _player.MaxHealth;
	public static float GetStamina(EntityPlayer _player) => _player.Stamina;
	public static float GetMaxStamina(EntityPlayer _player) => _player.MaxStamina;
	public static float GetFood(EntityPlayer _player) => _player.Food;
	public static float GetFoodMax(EntityPlayer _player) => _player.MaxFood;
	public static float GetWater(EntityPlayer _player) => _player.Water;
	public static float GetWaterMax(EntityPlayer _player) => _player.MaxWater;
}

public class CachedStringFormatter<T1, T2>
{
	readonly System.Func<T1, T2, string> formatter;
	public CachedStringFormatter(System.Func<T1, T2, string> _formatter) { formatter = _formatter; }
	public string Format(T1 _v1, T2 _v2) => formatter(_v1, _v2);
}

// XUi writes a colour as red, green, blue and alpha from 0 to 255.
public class CachedStringFormatterXuiRgbaColor
{
	public string Format(Color _color) => $"{(int)(_color.r * 255f)},{(int)(_color.g * 255f)},{(int)(_color.b * 255f)},{(int)(_color.a * 255f)}";
}

public class NavObjectManager
{
	public static NavObjectManager Instance = new NavObjectManager();
	public List<NavObject> NavObjectList = new List<NavObject>();
}

public class NavObjectClass
{
	public NavObjectCompassSettings CompassSettings;
	public bool IsOnCompass(bool _isActive) => CompassSettings != null;
}

public class NavObject
{
	public NavObjectClass NavObjectClass;
	public Vector3 position;
	public bool IsActive = true, HasRequirements = true, hiddenOnCompass, UseOverrideColor;
	public Color OverrideColor;
	public float ExtraData;
	public bool IsValid() => NavObjectClass != null;
	public NavObjectCompassSettings CurrentCompassSettings => NavObjectClass.CompassSettings;
	// Relative to the render origin, as the game's positions are.
	public Vector3 GetPosition() => position - Origin.position;
	public string GetSpriteName(NavObjectCompassSettings _settings) => _settings.SpriteName;
	public float GetMaxDistance(NavObjectCompassSettings _settings, EntityPlayer _player) => _settings.MaxDistance;
	// Full size up close, shrinking to nothing at the maximum distance.
	public float GetCompassIconScale(float _distance) => CurrentCompassSettings.MaxDistance > 0f ? Mathf.Clamp(1f - _distance / CurrentCompassSettings.MaxDistance, 0f, 1f) : 1f;
}

public class NavObjectCompassSettings
{
	public string SpriteName, UpSpriteName, DownSpriteName;
	public float MaxDistance = -1f, MinDistance, ShowUpOffset, ShowDownOffset, MinFadePercent = -1f;
	public int DepthOffset;
	public bool IconClamped, ShowVerticalCompassIcons, HasPulse;
	public Color Color;
	public HotZoneSettings HotZone;

	public class HotZoneSettings
	{
		public enum HotZoneTypes { EntitySense, Custom }
		public HotZoneTypes HotZoneType;
		public float CustomDistance;
		public string SpriteName;
		public Color Color;
	}
}
