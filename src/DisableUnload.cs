/*
 * Before each GameManager.gmUpdate call, resets the private unloadAssetsDuration field to zero
 * once it exceeds 1190.
 */
using HarmonyLib;
using UnityEngine;

[HarmonyPatch]
public class DisableUnload
{

    [HarmonyPrefix]
    [HarmonyPatch(typeof(GameManager), nameof(GameManager.gmUpdate))]
    static void gmUpdate_Prefix(ref float ___unloadAssetsDuration)
    {
        if (___unloadAssetsDuration > 1190f) ___unloadAssetsDuration = 0f;
    }
}
