/*
 * Harmony prefixes on the activation handlers of vehicles, drones and traders change which
 * activation command runs. When command 0 is chosen while Shift is held, the index is swapped for
 * a fixed value for that entity type before the original executes. The drone version does this
 * only for the drone's owning player.
 */
using HarmonyLib;
using UnityEngine;

[HarmonyPatch]
public class OpenStorageHotkey
{
    [HarmonyPrefix]
    [HarmonyPatch(typeof(EntityVehicle), nameof( EntityVehicle.OnEntityActivated))]
    public static void OnEntityActivatedPrefix(ref int _indexInBlockActivationCommands)
    {
        if (_indexInBlockActivationCommands == 0 && InputUtils.ShiftKeyPressed)
        {
            // Because the parameter is passed by ref, the original method receives the swapped
            // index.
            _indexInBlockActivationCommands = 9;
        }
    }

    [HarmonyPrefix]
    [HarmonyPatch(typeof(EntityDrone),nameof( EntityDrone.OnEntityActivated))]
    public static void OnEntityActivatedPrefix(EntityDrone __instance, ref int _indexInBlockActivationCommands, EntityAlive _entityFocusing)
    {
        if (__instance.belongsPlayerId != _entityFocusing.entityId) { return; } // avoid confusion for pets/turrets
        if (_indexInBlockActivationCommands == 0 && InputUtils.ShiftKeyPressed)
        {
            _indexInBlockActivationCommands = 10;
        }
    }
    
    [HarmonyPrefix]
    [HarmonyPatch(typeof(EntityTrader), nameof( EntityTrader.OnEntityActivated))]
    public static void OnEntityActivatedPrefix1(ref int _indexInBlockActivationCommands)
    {
        if (_indexInBlockActivationCommands == 0 && InputUtils.ShiftKeyPressed)
        {
            _indexInBlockActivationCommands = 1;
        }
    }
}
