/*
 * Walks every declared method in the mod's assembly and asserts that each Harmony patch method is
 * attached to the game method its attributes name.
 */
using System.Linq;
using System.Reflection;
using HarmonyLib;
using Xunit;

public class StartTests : ModTest
{
	[Fact]
	public void EveryPatchMethodIsAppliedToItsTarget()
	{
		int patchMethods = 0;
		foreach (MethodInfo method in typeof(_Init).Assembly.GetTypes().SelectMany(AccessTools.GetDeclaredMethods))
		{
			var attributes = HarmonyMethodExtensions.GetFromMethod(method);
			// Reverse patches copy a method instead of attaching to one, so they are skipped.
			if (attributes.Count == 0 || method.IsDefined(typeof(HarmonyReversePatch)))
				continue;
			HarmonyMethod target = HarmonyMethod.Merge(attributes);
			MethodBase original = target.methodType == MethodType.Getter
				? AccessTools.DeclaredPropertyGetter(target.declaringType, target.methodName)
				: AccessTools.DeclaredMethod(target.declaringType, target.methodName);
			Patches patches = Harmony.GetPatchInfo(original);
			Assert.True(patches != null && patches.Prefixes.Concat(patches.Postfixes).Concat(patches.Transpilers).Any(p => p.PatchMethod == method), $"{method.DeclaringType.Name}.{method.Name}");
			patchMethods++;
		}
		// This is an exact count, so adding or removing a patch method needs this number changed.
		Assert.Equal(24, patchMethods);
	}
}
