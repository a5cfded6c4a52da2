/*
 * Updates the forge input grid once over an in-memory workstation and checks the time label each
 * input slot shows.
 */
using System.Linq;
using Xunit;

public class WorkstationTests : ModTest
{
	static WorkstationTests()
	{
		// Both items are in the iron category the forge accepts, and only 201 gets a weight.
		ItemClass.list[201] = new ItemClass { Name = "resourceScrapIron", Weight = 10f, MadeOfMaterial = { ForgeCategory = "iron" } };
		ItemClass.list[202] = new ItemClass { Name = "unit_iron", MadeOfMaterial = { ForgeCategory = "iron" } };
	}

	// A forge with 4.2 s left on the item in slot 0, updated once by the game; each slot's label starts shown.
	static XUiC_ItemStack[] Update(ItemStack[] input, ItemStack tool = null, bool moduleUsed = false, XUiController child = null)
	{
		// With no tool given, the tool slot holds an empty stack, and moduleUsed marks the tool as
		// in use.
		var forge = new TileEntityWorkstation(new[] { "iron" }, input, new[] { tool ?? new ItemStack() }, new[] { moduleUsed });
		forge.slotTimers[0] = 4.2f;
		var slots = input.Select(_ => new XUiC_ItemStack { timer = { IsVisible = true } }).ToArray();
		var grid = new XUiC_WorkstationMaterialInputGrid { workstationData = new XUiM_Workstation { TileEntity = forge }, itemControllers = slots };
		if (child != null)
			grid.Children.Add(child);
		grid.Update(0.1f);
		return slots;
	}

	static ItemStack Stack(int type, int count) => new ItemStack { itemValue = { type = type }, count = count };

	[Fact]
	public void CountingSlotShowsTimeForWholeStack()
	{
		XUiC_ItemStack[] slots = Update(new[] { Stack(201, 4), Stack(201, 4) });
		Assert.Equal(("00:35", true), (slots[0].timer.Text, slots[0].timer.IsVisible));
		// Only the slot being smelted keeps its label visible.
		Assert.False(slots[1].timer.IsVisible);
	}

	[Fact]
	public void ToolsSingleItemsUnknownItemsAndBaseUpdate()
	{
		var tool = new ItemStack();
		tool.itemValue.Modifiers[PassiveEffects.CraftingMeltTime] = (0f, 0.5f);
		// The tool's melt-time modifier shortens 00:35 to 00:20 only when its module is marked
		// used.
		Assert.Equal("00:20", Update(new[] { Stack(201, 4) }, tool, true)[0].timer.Text);
		Assert.Equal("00:35", Update(new[] { Stack(201, 4) }, tool, false)[0].timer.Text);
		// A single item, or an item type the list lacks, shows just the 4.2 s left, as 00:05.
		Assert.Equal("00:05", Update(new[] { Stack(201, 1) })[0].timer.Text);
		Assert.Equal("00:05", Update(new[] { Stack(299, 4) })[0].timer.Text);
		var child = new XUiC_EquipmentStack { isDirty = true };
		Update(new[] { Stack(201, 4) }, child: child);
		// The child's dirty flag is cleared, so the grid's base update still runs.
		Assert.False(child.isDirty);
	}
}
