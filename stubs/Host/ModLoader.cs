// Stand-in for the game's mod loader: it does the game's part in starting a mod and no more, then
// lists what Harmony patched.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using HarmonyLib;

public static class ModLoader
{
	// Every folder with a ModInfo.xml is a mod: each of its DLLs is loaded and each IModApi class in
	// it is created and started.
	public static void LoadMods(string _modsFolder)
	{
		foreach (string folder in Directory.GetDirectories(_modsFolder))
		{
			if (!File.Exists(Path.Combine(folder, "ModInfo.xml")))
				continue;
			foreach (string dll in Directory.GetFiles(folder, "*.dll"))
				foreach (Type type in Assembly.LoadFrom(dll).GetTypes())
					if (typeof(IModApi).IsAssignableFrom(type) && !type.IsAbstract)
						((IModApi)Activator.CreateInstance(type)).InitMod(new Mod());
		}
	}

	static string Name(Patch _patch) => _patch.PatchMethod.DeclaringType.Name + "." + _patch.PatchMethod.Name;

	public static void Main(string[] args)
	{
		LoadMods(args.Length > 0 ? args[0] : "Mods");
		foreach (MethodBase method in Harmony.GetAllPatchedMethods().OrderBy(m => m.DeclaringType.Name + "." + m.Name))
		{
			Patches patches = Harmony.GetPatchInfo(method);
			var by = patches.Prefixes.Select(p => "prefix " + Name(p)).Concat(patches.Postfixes.Select(p => "postfix " + Name(p))).Concat(patches.Transpilers.Select(p => "transpiler " + Name(p)));
			Console.WriteLine($"{method.DeclaringType.Name}.{method.Name}: {string.Join(", ", by)}");
		}
	}
}
