using HarmonyLib;
using System.Reflection;
    
public class _Init : IModApi
{
    /// <summary>
    /// Harmony id is the assembly path, so each loaded copy patches under its own id.
    /// </summary>
    public void InitMod(Mod _modInstance)
    {
        // The assembly path doubles as the Harmony id for this mod's patches.
        Assembly assembly = Assembly.GetExecutingAssembly();

        // These lines will apply all Harmony patches. 
        Harmony harmony = new Harmony(assembly.Location);
        harmony.PatchAll(assembly);
    }
}
