using HarmonyLib;
using static XUiC_TargetBar;


/*
NOTES: Target bar for player names and not health bars for entities.
*/

[HarmonyPatch]
public class PlayerTargetHealthBar {
    /// <summary>
    /// Set by the prefix once the bar's visibility is changed to players-only. It stays set
    /// afterwards.
    /// </summary>
    public static bool ShowOnlyForPlayer = false;
    // You can't pass by reference a property
    [HarmonyPatch(typeof(XUiC_TargetBar), "Update")]
    [HarmonyPostfix]
    public static void postfix(XUiC_TargetBar __instance)
    {
        if (ShowOnlyForPlayer == true)
        {
            // When the flag is set, the bar is hidden for any target that is not a player.
            if(__instance.Target as EntityPlayer != null)
            {
                __instance.viewComponent.isVisible = true;
            }
            else
            {
                __instance.viewComponent.isVisible = false;
            }
        }
    }

    [HarmonyPatch(typeof(XUiC_TargetBar), "Update")]
    [HarmonyPrefix]
    // Set property via reference parameter
    public static void prefix(ref EVisibility ___visibility)
    {
        if(___visibility == EVisibility.Show)
        {
            // Harmony's triple-underscore parameter writes directly to the private visibility
            // field before Update runs.
            ___visibility = EVisibility.PlayersOnly; 
            ShowOnlyForPlayer = true;
        }

    }
}
