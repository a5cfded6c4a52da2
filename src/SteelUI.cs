/*
 * Patches several game UI methods with Harmony to supply custom binding values and override two
 * preferences, and adds blood moon and shared kill hooks. Binding prefixes answer known names
 * themselves, set __result and return false to skip the original, and let other names fall
 * through. Static fields carry state between patches: the stat bar prefix records which bars show
 * for the buff popout offset prefix, and the playerxp binding caches level and XP figures that
 * three other bindings print.
 */
using System.Collections.Generic;
using HarmonyLib;
using UnityEngine;

[HarmonyPatch]
public class SteelUI
{
    public static int playerXpToNextLevel = 0;
    public static int playerLevel;
    /// <summary>
    /// Localized day label, fetched on the first currentday request and reused afterwards.
    /// </summary>
    public static string dayTitle;
    /// <summary>
    /// Formats hour and minute as two-digit fields, e.g. 7 and 5 become 07:05.
    /// </summary>
    public static readonly CachedStringFormatter<int, int> timeFormatter = new CachedStringFormatter<int, int>((_hour, _min) => string.Format("{0:00}:{1:00}", _hour, _min));
    /// <summary>
    /// Localized game stage label, filled on the first gamestagetitle request.
    /// </summary>
    public static string gsTitle; 
    public static float playerXpToNextLevelPerc = 0f;
    /// <summary>
    /// Turns a quality colour into the string used by the durabilitycolor binding.
    /// </summary>
    public static readonly CachedStringFormatterXuiRgbaColor durabilitycolorFormatter = new CachedStringFormatterXuiRgbaColor();

    /// <summary>
    /// Set by the statvisible prefix while the local player crouches, and read by the buff popout
    /// offset prefix.
    /// </summary>
    public static bool stealthBarVisible = false;
    /// <summary>
    /// Set while a stat bar has a vehicle or the player is attached to an entity, and read by the
    /// same offset prefix.
    /// </summary>
    public static bool vehicleBarsVisible = false;

	/// <summary>
	/// Time.time of the last blood moon check; calls within 3 seconds of it return early.
	/// </summary>
	public static float BloodMoonLastUpdateTime = 0f;
	/// <summary>
	/// Blood moon flag last written to players, as 0 or 1.
	/// </summary>
	public static float BloodMoonLastValue = 0f;
	/// <summary>
	/// Player count at the last write; a different count forces a rewrite.
	/// </summary>
	public static int PlayerCountLastValue = 0;
    public static int BloodMoonWarning = 0;
	public static int BloodMoonDay = 0;
	public static int BloodMoonDayLast = 0;

    /// <summary>
    /// Location bindings show a dash unless a local player exists and the game is running.
    /// </summary>
    [HarmonyPrefix]
    [HarmonyPatch(typeof(XUiC_Location), nameof(XUiC_Location.GetBindingValue))]
    public static bool prefix(string _bindingName,  ref string _value,  EntityPlayerLocal ___LocalPlayer, ref bool __result)
    {
        if (_bindingName == "gamestage")
        {
            if (___LocalPlayer != null && XUi.IsGameRunning())
            {
                _value = ___LocalPlayer.gameStage.ToString();
            }
            else
                _value = "-";
            
            __result = true;
            return false;
        }
        if (_bindingName == "lootstage")
        {
            if (___LocalPlayer != null && XUi.IsGameRunning())
            {
                _value = ___LocalPlayer.GetHighestPartyLootStage(0.0f, 0.0f).ToString();

            }
            else
                _value = "-";
            
            __result = true;
            return false;
        }
        if (_bindingName == "currentday")
        {
            if (___LocalPlayer != null && XUi.IsGameRunning())
            {
                if (dayTitle == null)
                    dayTitle = Localization.Get("xuiDay", false);
                // The label and the day number derived from world time are joined with a space.
                _value = dayTitle + " " + GameUtils.WorldTimeToDays(GameManager.Instance.World.worldTime);
            }
            else
                _value = "-";
            
            __result = true;
            return false;
        }
        if (_bindingName == "currenttime")
        {
            if (___LocalPlayer != null && XUi.IsGameRunning())
            {
                // Only hour and minute are used; the day element of the tuple is discarded.
                var (_, hour, minute) = GameUtils.WorldTimeToElements(GameManager.Instance.World.worldTime);
                _value = timeFormatter.Format(hour, minute);

            }
            else
                _value = "-";
            
            __result = true;
            return false;
        }

        return true;
    }

    /// <summary>
    /// Overrides two UI preferences regardless of the stored setting: inventory slot size always
    /// reads as 0.95 and crafting cost icon scale as 1, with the original skipped. Every other
    /// preference is read normally.
    /// </summary>
    [HarmonyPrefix]
    [HarmonyPatch(typeof(GamePrefs), nameof(GamePrefs.GetFloat))]
    public static bool prefix(EnumGamePrefs _eProperty, ref float __result)
    {
        if (_eProperty == EnumGamePrefs.OptionsInventorySlotSize)
        {
            __result = 0.95f;
            return false;
        }
        if (_eProperty == EnumGamePrefs.OptionsCraftingCostIconScale)
        {
            __result = 1f;
            return false;
        }
        return true;
    }

    /// <summary>
    /// Adds the loadedammo, canstack and slotnumber item stack bindings.
    /// </summary>
    [HarmonyPrefix]
    [HarmonyPatch(typeof(XUiC_ItemStack), "GetBindingValue")]
    public static bool prefix(string _bindingName, ref string _value, ref bool __result, ItemStack ___itemStack, XUiC_ItemStack __instance)
    {
        if (_bindingName == "loadedammo")
        {
            // Each link is null-checked, so an empty slot or a missing item class yields 0 instead
            // of a null dereference.
            if (___itemStack != null && ___itemStack.itemValue != null && ___itemStack.itemValue.ItemClass != null && ___itemStack.itemValue.ItemClass.IsGun()){
                _value = "" + ___itemStack.itemValue.Meta; 
            }else{
                _value = "0";
            }
            __result = true;
            return false;
        }
        if (_bindingName == "canstack")
        {
            if (___itemStack != null && ___itemStack.itemValue != null && ___itemStack.itemValue.ItemClass != null && ___itemStack.itemValue.ItemClass.CanStack()){
                _value = "true"; 
            }else{
                _value = "false";
            }
            __result = true;
            return false;
        }
        if (_bindingName == "slotnumber")
        {
            // SlotNumber counts from zero, so the first slot shows as 1.
            _value = (__instance.SlotNumber + 1).ToString();
            
            __result = true;
            return false;
        }

        return true;   
    }

    /// <summary>
    /// Only equipment stacks are handled here; other controllers and binding names go to the
    /// original.
    /// </summary>
    [HarmonyPrefix]
    [HarmonyPatch(typeof(XUiController), "GetBindingValue")]
    public static bool prefix(string _bindingName, ref string _value, ref bool __result, XUiController __instance)
    {
        if (__instance is XUiC_EquipmentStack stack)
        {
            if (_bindingName == "durabilitycolor"){
                _value = SteelUI.durabilitycolorFormatter.Format(QualityInfo.GetQualityColor(stack.itemValue?.Quality ?? 0));
                __result = true;
                return false;
            }

            if (_bindingName == "notempty")
            {
                // A slot counts as empty when it has no item value or its quality is 0.
                if (stack.itemValue == null || stack.itemValue.Quality == 0)
                    _value = "false";
                else
                    _value = "true";
                __result = true;
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Ignores the requested offset and uses 33 when the stealth or vehicle bar is showing,
    /// otherwise 1. It returns true, so the original runs with the replaced value.
    /// </summary>
    [HarmonyPrefix]
    [HarmonyPatch(typeof(XUiC_BuffPopoutList), nameof(XUiC_BuffPopoutList.SetYOffset))]
    public static bool prefix(ref int _yOffset)
    {
        if (SteelUI.stealthBarVisible || SteelUI.vehicleBarsVisible){
            _yOffset = 33;
        }else{
            _yOffset = 1;
        }
        return true;
    }

    /// <summary>
    /// Runs before the stat bar binding without skipping it. Because the flags are static,
    /// whichever stat bar evaluates statvisible last decides their values.
    /// </summary>
    [HarmonyPrefix]
    [HarmonyPatch(typeof(XUiC_HUDStatBar), nameof(XUiC_HUDStatBar.GetBindingValue))]
    public static void prefix(string bindingName, string value, XUiC_HUDStatBar __instance)
    {
        if (bindingName == "statvisible" && __instance.LocalPlayer != null && XUi.IsGameRunning())
        {
            if (__instance.Vehicle != null || __instance.LocalPlayer.AttachedToEntity !=null){
                SteelUI.vehicleBarsVisible = true;
            }
            else{
                SteelUI.vehicleBarsVisible = false;
            }

            if (__instance.LocalPlayer.Crouching){
                SteelUI.stealthBarVisible = true;
            }else{
                SteelUI.stealthBarVisible = false;

                // When the player is not crouching, the popout offset is reapplied. The passed 0
                // is replaced by the offset prefix with 1, or with 33 if the vehicle flag is set.
                if (__instance.xui.BuffPopoutList != null){
                    __instance.xui.BuffPopoutList.SetYOffset(0);
                }
            }
        }
    }

    /// <summary>
    /// Runs after every blood moon time check and mirrors the result into custom buff variables on
    /// all players, at most once per 3 seconds.
    /// </summary>
    [HarmonyPostfix]
    [HarmonyPatch(typeof(AIDirectorBloodMoonComponent), nameof(AIDirectorBloodMoonComponent.IsBloodMoonTime))]
    public static void postfix(bool __result)
    {
        if (Time.time - SteelUI.BloodMoonLastUpdateTime < 3f)
            return;
        
        float value = 0f;
        if (__result)
            value = 1f;

        // Writes only when the flag changed or the player count differs, so players who joined
        // since the last write also receive the values. Each write also resets BloodMoon_KillCount
        // to 0.
        if (value != SteelUI.BloodMoonLastValue || SteelUI.PlayerCountLastValue != GameManager.Instance.World.Players.Count)
        {
            SteelUI.BloodMoonLastValue = value;
            SteelUI.PlayerCountLastValue = GameManager.Instance.World.Players.Count;
            List<EntityPlayer> players = GameManager.Instance.World.GetPlayers();

            for (int index = 0; index < players.Count; ++index)
            {
                players[index].Buffs.SetCustomVar("BloodMoonActive", value);
                players[index].Buffs.SetCustomVar("BloodMoon_KillCount", 0f);
            }
        }
        // The timestamp advances even when nothing was written, so the next check comes at least 3
        // seconds later.
        SteelUI.BloodMoonLastUpdateTime = Time.time;
    }

    /// <summary>
    /// Replaces the shared kill handler completely by always returning false. It grants party XP to
    /// the given player, or to the manager's local player when none is passed, then reports the
    /// kill to quests. With no player at all it does nothing.
    /// </summary>
    [HarmonyPrefix]
    [HarmonyPatch(typeof(GameManager), nameof(GameManager.SharedKillClient))]
    public static bool prefix(int _entityTypeID,  int _xp, EntityPlayerLocal _player, int _entityID, GameManager __instance)
    {
        if (_player == null)
            _player = __instance.myEntityPlayerLocal;
        if (_player == null)
            return false;
        string entityClassName = EntityClass.list[_entityTypeID].entityClassName;
        
        // The XP is added under the _xpFromParty source, and the player's stats are flagged as
        // changed.
        _xp = _player.Progression.AddLevelExp(_xp, "_xpFromParty");
        _player.bPlayerStatsChanged = true;
        // An entity id of -1 reports a null victim, and a found entity that is not EntityAlive
        // also becomes null through the as cast.
        QuestEventManager.Current.EntityKilled(_player, _entityID == -1 ? null : __instance.m_World.GetEntity(_entityID) as EntityAlive);
        return false;
    }

    /// <summary>
    /// Each branch below shows a dash when there is no local player.
    /// </summary>
    [HarmonyPrefix]
    [HarmonyPatch(typeof(XUiC_HUDStatBar), nameof(XUiC_HUDStatBar.GetBindingValue))]
    public static bool prefix(string bindingName, ref string value, ref bool __result, XUiC_HUDStatBar __instance, HUDStatTypes ___statType)
    {
        // Fuel level is scaled by 25 and truncated, e.g. 0.5 shows 12.
        if (bindingName == "statcurrent" && ___statType == HUDStatTypes.VehicleFuel) { 
            if (__instance.LocalPlayer != null && __instance.Vehicle != null){
                value = ((int)(__instance.Vehicle.GetVehicle().GetFuelLevel() * 25)).ToString();
            }else{
                value = "-";
            }
            __result = true;
            return false;
        }

        if (bindingName == "gamestagetitle")
        {
            if (__instance.LocalPlayer != null){
                if (SteelUI.gsTitle == null)
                    SteelUI.gsTitle = Localization.Get("xuiGameStage", false);
                value = SteelUI.gsTitle;
            }else{
                value = "-";
            }
            __result = true;
            return false;
        }

        if (bindingName == "playergamestage")
        {
            if (__instance.LocalPlayer != null){
                value = __instance.LocalPlayer.gameStage.ToString();
            }else{
                value = "-";
            }
            __result = true;
            return false;
        }

        if (bindingName == "playerlootstage")
        {
            if (__instance.LocalPlayer != null){
                value = __instance.LocalPlayer.GetHighestPartyLootStage(0f, 0f).ToString();
            }else{
                value = "-";
            }
            __result = true;
            return false;
        }
        
        
        if (bindingName == "playertraveled")
        {
            if (__instance.LocalPlayer != null){
                value = XUiM_Player.GetKMTraveled(__instance.LocalPlayer).ToString();
            }else{
                value = "-";
            }
            __result = true;
            return false;
        }

        if (bindingName == "playerzombiekills")
        {
            if (__instance.LocalPlayer != null){
                value = XUiM_Player.GetZombieKills(__instance.LocalPlayer).ToString();
            }else{
                value = "-";
            }
            __result = true;
            return false;
        }

        if (bindingName == "playermobility")
        {
            if (__instance.LocalPlayer != null){
                // The MoveSpeedAggro effect value is shown as a truncated percent, e.g. 1.25 shows
                // 125.
                float percentWalkSpeed = EffectManager.GetValue(PassiveEffects.MoveSpeedAggro, null, 0f, __instance.LocalPlayer, null, XUiM_Player.playerFastTags) * 100f;
                value = ((int)percentWalkSpeed).ToString();
            }else{
                value = "-";
            }
            __result = true;
            return false;
        }

        if (bindingName == "playerxpcolor") { 
            if (__instance.LocalPlayer != null){
                // One RGB string is used while the player has an XP deficit, and another
                // otherwise.
                if (__instance.LocalPlayer.Progression.ExpDeficit > 0){
                    value = "150,0,0";
                }else{
                    value = "128,4,128";
                }
            }else{
                value = "-";
            }
            __result = true;
            return false;
        }
        
        if (bindingName == "playerxp")
        {
            if (__instance.LocalPlayer != null){
                // Besides its own value, this fills the static level, fraction and next-level cost
                // that playerxppercent, playerlevel and playerxptonextlevel print. Those show zero
                // or stale values until playerxp has been bound.
                SteelUI.playerLevel = XUiM_Player.GetLevel(__instance.LocalPlayer);
                SteelUI.playerXpToNextLevelPerc = XUiM_Player.GetLevelPercent(__instance.LocalPlayer);
                // The next level is clamped to 1 through Progression.ClampExpCostAtLevel, so past
                // the cap the cost stays at the cap level's cost.
                SteelUI.playerXpToNextLevel = __instance.LocalPlayer.Progression.getExpForLevel(Mathf.Clamp((SteelUI.playerLevel + 1), 1, Progression.ClampExpCostAtLevel));
                // XP within the current level is estimated from the fraction, e.g. 0.25 of 4000
                // shows 1000.
                float trueXP = SteelUI.playerXpToNextLevelPerc * SteelUI.playerXpToNextLevel;
                value = "" + (int)trueXP;

            }else{
                value = "-";
            }
            __result = true;
            return false;
        }

        if (bindingName == "playerxppercent")
        {
            if (__instance.LocalPlayer != null){
                // Printed as the raw fraction with default formatting, e.g. 0.25, not as a
                // percentage.
                value = SteelUI.playerXpToNextLevelPerc.ToString();
            }else{
                value = "-";
            }
            __result = true;
            return false;
        }

        if (bindingName == "playerlevel")
        {
            if (__instance.LocalPlayer != null){
                value = SteelUI.playerLevel.ToString();
                // An asterisk marks unspent skill points, e.g. level 12 with points shows 12*.
                if (__instance.LocalPlayer.Progression.SkillPoints > 0)
                    value = value + "*";
            }else{
                value = "-";
            }
            __result = true;
            return false;
        }

        if (bindingName == "playerxptonextlevel")
        {
            if (__instance.LocalPlayer != null){
                value = SteelUI.playerXpToNextLevel.ToString();
            }else{
                value = "-";
            }
            __result = true;
            return false;
        }

        if (bindingName == "playerxpdeficit")
        {
            if (__instance.LocalPlayer != null){
                value = __instance.LocalPlayer.Progression.ExpDeficit.ToString();
            }else{
                value = "-";
            }
            __result = true;
            return false;
        }

        if (bindingName == "playerstamina")
        {
            if (__instance.LocalPlayer != null){
                value = ((int)__instance.LocalPlayer.Stamina).ToString();
            }else{
                value = "-";
            }
            __result = true;
            return false;
        }

        if (bindingName == "playerfood")
        {
            if (__instance.LocalPlayer != null){
                // Adding 0.5 before truncating rounds non-negative values to the nearest whole
                // number, e.g. 49.6 shows 50.
                float food = XUiM_Player.GetFood(__instance.LocalPlayer) + 0.5f;
                value = ((int)food).ToString();
            }else{
                value = "-";
            }
            __result = true;
            return false;
        }

        if (bindingName == "playerwater")
        {
            if (__instance.LocalPlayer != null){
                float water = XUiM_Player.GetWater(__instance.LocalPlayer) + 0.5f;
                value = ((int)water).ToString();
            }else{
                value = "-";
            }
            __result = true;
            return false;
        }


        if (bindingName == "stathealthchange")
        {
            if (__instance.LocalPlayer != null){
                float health = XUiM_Player.GetHealth(__instance.LocalPlayer);
                // Health above 1000 always shows a change of 0.
                if (health > 1000f){
                    value = "0";
                }else{
                    // The change is health minus max health, plus the pending heal variable and
                    // per-second regeneration, e.g. 80 - 100 + 10 + 2 gives -8.
                    int healthChange = (int)(health - XUiM_Player.GetMaxHealth(__instance.LocalPlayer) + (__instance.LocalPlayer.Buffs.GetCustomVar(".healHealthAmountDisplay"))
                                    + EffectManager.GetValue(PassiveEffects.HealthReturnPerSec, null, 0f, __instance.LocalPlayer, null, XUiM_Player.playerFastTags));
                    string sign = "";
                    // Only positive values get a plus sign; negatives carry their own minus, and
                    // zero shows as 0.
                    if (healthChange > 0)
                        sign = "+";

                    value = sign + healthChange;
                }
            }else{
                value = "-";
            }
            __result = true;
            return false;
        }

        if (bindingName == "statstaminachange")
        {
            if (__instance.LocalPlayer != null){
                int staminaChange = (int)(XUiM_Player.GetStamina(__instance.LocalPlayer) - XUiM_Player.GetMaxStamina(__instance.LocalPlayer) + EffectManager.GetValue(PassiveEffects.StaminaReturnPerSec, null, 0f, __instance.LocalPlayer, null, XUiM_Player.playerFastTags));
                // Any positive result is shown as 0, so a gain is never displayed, e.g. stamina
                // 90, max 100 and return 5 give -5.
                if (staminaChange > 0){
                    value = "0";
                }else{
                    value = staminaChange.ToString();
                }
            }else{
                value = "-";
            }
            __result = true;
            return false;
        }

        if (bindingName == "statwaterchange")
        {
            if (__instance.LocalPlayer != null){
                // Follows the same pattern using the pending water variable, e.g. 50 - 100 + 60
                // gives +10.
                int waterChange = (int)(XUiM_Player.GetWater(__instance.LocalPlayer) - XUiM_Player.GetWaterMax(__instance.LocalPlayer) + __instance.LocalPlayer.Buffs.GetCustomVar("$waterAmountAdd"));
                string sign = "";
                if (waterChange > 0){
                    sign = "+";
                }
                value = sign + waterChange;
            }else{
                value = "-";
            }
            __result = true;
            return false;
        }

        if (bindingName == "statfoodchange")
        {
            if (__instance.LocalPlayer != null){
                // Food mirrors water with its own pending variable; the cast truncates toward
                // zero, so -3.7 shows -3.
                int foodChange = (int)(XUiM_Player.GetFood(__instance.LocalPlayer) - XUiM_Player.GetFoodMax(__instance.LocalPlayer) + __instance.LocalPlayer.Buffs.GetCustomVar("$foodAmountAdd"));
                string sign = "";
                if (foodChange > 0)
                    sign = "+";

                value = sign + foodChange;
            }else{
                value = "-";
            }
            __result = true;
            return false;
        }


        return true;
    }

    /// <summary>
    /// Refreshes the equipment stack's bindings before its Update whenever the dirty flag is set;
    /// the original Update still runs afterwards.
    /// </summary>
    [HarmonyPrefix]
    [HarmonyPatch(typeof(XUiC_EquipmentStack), "Update")]
    public static void prefix(XUiController __instance, bool ___isDirty)
    {
        if (___isDirty){
            __instance.RefreshBindings(false);
        }
    }

    /// <summary>
    /// Always skips the collected item list's SetYOffset, so its offset is never changed through
    /// this method.
    /// </summary>
    [HarmonyPrefix]
    [HarmonyPatch(typeof(XUiC_CollectedItemList), "SetYOffset")]
    public static bool prefix()
    {
        return false;
    }
}
