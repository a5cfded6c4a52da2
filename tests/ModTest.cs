// Starts the built mod once for the whole run, as the game's loader does, from a Mods folder.
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class ModTest
{
	static ModTest()
	{
		string mod = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "SteelUI.Tests", "Mods", "SteelUI")).FullName;
		foreach (string file in new[] { "SteelUI.dll", "ModInfo.xml" })
			File.Copy(Path.Combine(AppContext.BaseDirectory, file), Path.Combine(mod, file), true);
		ModLoader.LoadMods(Path.GetDirectoryName(mod));
	}

	// What the controller shows for a binding, asked as the game asks it.
	protected static string Bind(XUiController controller, string name)
	{
		string value = null;
		Assert.True(controller.GetBindingValue(ref value, name), name);
		return value;
	}
}
