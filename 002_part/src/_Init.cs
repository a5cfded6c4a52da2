using HarmonyLib;
using System.Reflection;

public class _Init : IModApi
{
	/// <summary>
	/// Harmony id is the assembly path, so each loaded copy patches under its own id.
	/// </summary>
	public void InitMod(Mod _modInstance)
	{
		Assembly assembly = Assembly.GetExecutingAssembly();
		Harmony harmony = new Harmony(assembly.Location);

		harmony.PatchAll(assembly);
	}
}
