using HarmonyLib;

[HarmonyPatch]
public class IsBloodMoon_Null_Ptr_fix 
{
    [HarmonyPrefix]
    [HarmonyPatch(typeof(IsBloodMoon), "IsValid")]
    public static bool prefix(ref bool __result)
    {
        // prevent script from wasting cycles and cataliging the console
        if (GameManager.Instance.World.aiDirector == null) {
            // Without an AI director the requirement reports false and the game's IsValid body is
            // skipped.
            __result = false;
            return false;
        }

        return true;
    }
}
