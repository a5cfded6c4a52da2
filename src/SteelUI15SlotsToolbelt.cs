/*
 * Harmony prefixes replace the inventory's play-mode public slot count with 15, and answer the
 * toolbelt window's ToolbeltOffset binding with an offset picked by screen aspect ratio.
 */
using HarmonyLib;
using UnityEngine;

[HarmonyPatch]
public class SteelUI15SlotsToolbelt
{
	public static string ToolbeltOffset;

	public static int DisplayWidth;

	[HarmonyPrefix]
	[HarmonyPatch(typeof(Inventory), "PUBLIC_SLOTS_PLAYMODE", MethodType.Getter)]
	public static bool prefix(ref int __result)
	{
		__result = 15;
		return false;
	}

	[HarmonyPrefix]
	[HarmonyPatch(typeof(XUiC_ToolbeltWindow), "GetBindingValue")]
	public static bool prefix(string bindingName, ref string value, ref bool __result)
	{
		if (bindingName == "ToolbeltOffset")
		{
			// The offset is recomputed only when the rendering width changes, so a change to
			// height alone keeps the cached offset.
			if (SteelUI15SlotsToolbelt.DisplayWidth != Display.main.renderingWidth)
			{
				SteelUI15SlotsToolbelt.DisplayWidth = Display.main.renderingWidth;

				// 3440 * 1440
				if ((float)SteelUI15SlotsToolbelt.DisplayWidth / Display.main.renderingHeight > 2.0f)
					SteelUI15SlotsToolbelt.ToolbeltOffset = "-615";
				else
					SteelUI15SlotsToolbelt.ToolbeltOffset = "-510";
			}
			value = SteelUI15SlotsToolbelt.ToolbeltOffset;
			__result = true;
			return false;
		}
		// Every other binding name runs the original method.
		return true;
	}
}
