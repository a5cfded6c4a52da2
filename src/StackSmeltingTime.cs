using HarmonyLib;

[HarmonyPatch]
public class StackSmeltingTime
{
    /// <summary>
    /// Harmony copies the unpatched body of XUiController.Update into this empty stub, so the
    /// prefix below can run the base update without the grid's own Update.
    /// </summary>
    [HarmonyReversePatch(HarmonyReversePatchType.Original)]
    [HarmonyPatch(typeof(XUiController), nameof(XUiController.Update))]
    public static void XUiController_Update(object instance, float _dt) { }

    /// <summary>
    /// This replaces the grid's Update completely. The base controller update runs first, then each
    /// slot gets a countdown for its whole stack.
    /// </summary>
    [HarmonyPrefix]
    [HarmonyPatch(typeof(XUiC_WorkstationMaterialInputGrid), "Update")]
    public static bool XUiC_WorkstationMaterialInputGrid_Prefix(XUiC_WorkstationMaterialInputGrid __instance, ref float _dt, ref XUiM_Workstation ___workstationData, ref XUiController[] ___itemControllers)
    {
        XUiController_Update(__instance, _dt);

        // Bounded by both arrays, so a grid with fewer controllers than input slots is never
        // overrun.
        for (int i = 0; i < ___workstationData.TileEntity.Input.Length && i < ___itemControllers.Length; i++)
        {
            float timerForSlot = ___workstationData.TileEntity.GetTimerForSlot(i);
            
            // Example: 10 s per item, 4 items and 4.2 on the slot timer give 30 + 4.2 + 0.95 =
            // 35.15, shown as "00:35". Minutes are not capped, so 6000 s shows "100:00".
            if (timerForSlot > 0f)
            {
                // Add the time so far, the time left and a second to make timers appear more smoothly
                float timeLeft = GetTotalTime(___workstationData.TileEntity, i) + timerForSlot + 0.95f;

                // Show the timer since it is now counting down
                ((XUiC_ItemStack)___itemControllers[i]).timer.IsVisible = true;

                // Show minutes and seconds
                ((XUiC_ItemStack)___itemControllers[i]).timer.Text = string.Format("{0:00}:{1:00}", (int)(timeLeft / 60f), (int)(timeLeft % 60f));
            }
            else
            {
                // Hide the timer if it is not counting down
                ((XUiC_ItemStack)___itemControllers[i]).timer.IsVisible = false;
            }
        }

        // Returning false skips the game's own Update, so these timers are driven only by the loop
        // above.
        return false;
    }

    // Calculates the getSmeltingTime of a stack of materials by multiplying it by the amount of items remaining
    public static float GetTotalTime(TileEntityWorkstation tileEntity, int slotId)
    {
        // These private fields are read by reflection on every call, once per counting slot.
        string[] materialNames = AccessTools.Field(typeof(TileEntityWorkstation), "materialNames").GetValue(tileEntity) as string[];
        ItemStack[] input = AccessTools.Field(typeof(TileEntityWorkstation), "input").GetValue(tileEntity) as ItemStack[];
        bool[] isModuleUsed = AccessTools.Field(typeof(TileEntityWorkstation), "isModuleUsed").GetValue(tileEntity) as bool[];
        ItemStack[] tools = AccessTools.Field(typeof(TileEntityWorkstation), "tools").GetValue(tileEntity) as ItemStack[];

        // With no item class for the slot, time stays 0 and only the slot timer counts.
        ItemClass itemClass = ItemClass.GetForId(input[slotId].itemValue.type);
        float time = 0;

        if (itemClass != null)
        {
            for (int i = 0; i < materialNames.Length; i++)
            {
                // Every material name is checked; if more than one matches, the last match sets
                // the time.
                if (itemClass.MadeOfMaterial.ForgeCategory != null && itemClass.MadeOfMaterial.ForgeCategory.EqualsCaseInsensitive(materialNames[i]))
                {
                    ItemClass itemClassMaterial = ItemClass.GetItemClass("unit_" + materialNames[i]);

                    if (itemClassMaterial != null && itemClassMaterial.MadeOfMaterial.ForgeCategory != null)
                    {
                        // Weight times melt time per unit, with 1 used when that is zero or
                        // negative; e.g. weight 5 and no per-unit time gives 5.
                        time = itemClass.GetWeight() * (itemClass.MeltTimePerUnit > 0 ? itemClass.MeltTimePerUnit : 1);

                        // Tool modifiers apply only while the first module flag is set.
                        if (isModuleUsed[0])
                        {
                            // Have to use this mess, because vanilla way does not factor in former timer properly
                            for (int j = 0; j < tools.Length; j++)
                            {
                                // Each tool takes the running time and a multiplier starting at 1,
                                // so tools compound in array order.
                                float t = 1f;
                                tools[j].itemValue.ModifyValue((EntityAlive)null, (ItemValue)null, PassiveEffects.CraftingMeltTime, ref time, ref t, FastTags<TagGroup.Global>.Parse(itemClass.Name), true, false);
                                time *= t;
                            }
                        }
                    }
                }
            }
        }

        // Multiply by the amount of items - 1 (because one item is already visible as progress), if more than one item is included in the stack
        if (time > 0 && input[slotId].count >= 1)
            return time * (input[slotId].count - 1);
        // Reached for zero time or a count below 1. A count of exactly 1 returns 0 above, since
        // that item is covered by the slot timer.
        return time;
    }
}
