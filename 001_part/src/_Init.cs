using HarmonyLib;
using System.Reflection;
    
public class _Init : IModApi
{
    public void InitMod(Mod _modInstance)
    {
        // The assembly path doubles as the Harmony id for this mod's patches.
        Assembly assembly = Assembly.GetExecutingAssembly();

        // These lines will apply all Harmony patches. 
        Harmony harmony = new Harmony(assembly.Location);
        harmony.PatchAll(assembly);
    }
}
