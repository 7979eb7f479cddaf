using System;
using System.Collections.Generic;
using UnityEngine;

public class SScreenCrafting : SSingletonScreen<SScreenCrafting>
{
	/// <summary>
	/// The null entry at index 0 is the "all" filter and matches every recipe; the other entries
	/// also match their subclasses.
	/// </summary>
	static Type[] FiltersTypes = new Type[] { null, typeof(CItem_Device), typeof(CItem_Weapon), typeof(CItem_Wall), typeof(CItem_Defense),typeof(CItem_Machine), typeof(CItem_Mineral)};

	public CGuiPanel	m_panelCraft;
	public CGuiScroll	m_panelScroll;
	public CGuiText		m_titleLeft;
	public CGuiText		m_titleRight;
	public CGuiText		m_titleLeft2;
	public CGuiText		m_titleRight2;
	public Sprite		m_spItemLocked;

	int		m_filterIndex = 0;
	bool	m_filterAdds = false;

	List<CGuiItem>			m_btFilters = new List<CGuiItem>();
	List<GuiRecipe>			m_guiRecipes = new List<GuiRecipe>();
	List<CGuiText>			m_txtGroups = new List<CGuiText>();
	int2					m_openAutobuilderPos = int2.negative;

	//---------------------------------------------------------------------------------------------------------------
	public static bool IsOpen() { return Inst.m_openAutobuilderPos != int2.negative; }
	public static void Close() { Inst.m_openAutobuilderPos = int2.negative; }
	public static CItem_MachineAutoBuilder GetOpenAutobuilder()
	{
		int2 pos = Inst.m_openAutobuilderPos;
		// Returns null when the cell no longer holds an autobuilder, such as after it has been
		// removed.
		return pos != int2.negative ? SWorld.Grid[pos.x, pos.y].GetContent() as CItem_MachineAutoBuilder : null;
	}
	public static List<CRecipe>	GetOpenRecipes() { return GetOpenAutobuilder() != null ? GetOpenAutobuilder().m_recipes : null; }

	//---------------------------------------------------------------------------------------------------------------
	protected override void OnInit()
	{
		m_titleLeft.Init(this, m_panelScroll.GetScrollChild());
		m_titleRight.Init(this, m_panelScroll.GetScrollChild());
		m_titleLeft2.Init(this, m_panelScroll.GetScrollChild());
		m_titleRight2.Init(this, m_panelScroll.GetScrollChild());

		// One button per filter type plus one extra at the end, which toggles showing recipes for
		// items already owned instead of picking a category.
		for (int i = 0; i < FiltersTypes.Length + 1; i++)
		{
			bool isAdd = i >= FiltersTypes.Length;
			// Category buttons run left along the top, 79 apart (index 3 sits at -60 - 3*79 =
			// -297); the extra button is anchored to the upper right.
			m_btFilters.Add(new CGuiItem(this, m_panelCraft, isAdd ? EAnchor.UpperRight : EAnchor.UpperLeft, 2, isAdd ? 80 : -60 - i * 79, EAnchor.UpperLeft) { m_isBackVisible = true, m_size = 80});
			// The tile column equals the button index, so the order of icons in the sheet has to
			// follow FiltersTypes, with the extra button using the column after the last type.
			m_btFilters[i].m_bmpItem.m_tile = new CTile(i, 7, 1, 128, 128);
			m_btFilters[i].m_bmpItem.m_tile.CreateSprite("items_icons");
			m_btFilters[i].m_backCustomSprite = SSingletonMono<SMain>.Inst.m_spritePanel;
			m_btFilters[i].m_backHLCustomSprite = SSingletonMono<SMain>.Inst.m_spritePanelHL;
			m_btFilters[i].m_bmpNb.SetVisible(false);
		}
	}

	//---------------------------------------------------------------------------------------------------------------
	protected override void OnActivate()
	{
		m_panelCraft.SetVisible(false);
		m_openAutobuilderPos = int2.negative;
		// Resetting each group text's cached string makes the next update call SetText again, so a
		// reused group label cannot keep a stale label.
		for (int i = 0; i < m_txtGroups.Count; ++i)
			m_txtGroups[i].m_str.IsModified(string.Empty); //set txt as Modifing to avoid that if anther recipe use the same group, the txt stay at this location in the gui.

		m_btFilters[0].m_tooltipCustomName = SLoc.GetText("CRAFT_FILTER_ALL");
		m_btFilters[0].m_tooltipCustomDesc = SLoc.GetText("CRAFT_FILTER_ALL_DESC");
		// Index 0 and the last button get their own tooltips below, so this loop covers only the
		// typed filters.
		for (int i = 1; i < m_btFilters.Count-1; i++)
		{
			m_btFilters[i].m_tooltipCustomName = SLoc.GetText(FiltersTypes[i].Name.ToUpper());
			m_btFilters[i].m_tooltipCustomDesc = SLoc.GetText("CRAFT_FILTER_DESC", false, SLoc.GetText(FiltersTypes[i].Name.ToUpper()));
		}
		m_btFilters[m_btFilters.Count - 1].m_tooltipCustomName = SLoc.GetText("CRAFT_FILTER_ADD");
		m_btFilters[m_btFilters.Count - 1].m_tooltipCustomDesc = SLoc.GetText("CRAFT_FILTER_ADD_DESC");
	}

	//---------------------------------------------------------------------------------------------------------------
	protected override void OnUpdate()
	{
		//open from hub
        Vector2 cellPos = SItems.ActivableItemPos;
        // A zero position means no activable item is near, so nothing can be opened from the use
        // key.
        CItem_MachineAutoBuilder autoBuilder = cellPos != Vector2.zero ? SSingleton<SWorld>.Inst.GetCellContent(cellPos) as CItem_MachineAutoBuilder : null;
		List<CRecipe> recipesAutoBuilder = autoBuilder != null ? autoBuilder.m_recipes : null;
		CItem_MachineAutoBuilder autoBuilderOpening = m_openAutobuilderPos != int2.negative ? SWorld.Grid[m_openAutobuilderPos.x, m_openAutobuilderPos.y].GetContent() as CItem_MachineAutoBuilder : null;
		List<CRecipe> recipesOpening = autoBuilderOpening != null ? autoBuilderOpening.m_recipes : null;
		if (SInputs.use.IsKeyDown())
        {
            if (IsOpen())
            {
                // Pressing use near a different autobuilder switches the panel to it; pressing it
                // at the open one closes the panel.
                if (recipesAutoBuilder != null && recipesAutoBuilder != recipesOpening)
                    OpenPanel(new int2(cellPos));
                else
                    Close();
            }
            else if (recipesAutoBuilder != null)
				OpenPanel(new int2(cellPos));
        }

		//close if moving
		if (IsOpen( ))
		{
			// The distance is measured from the cell centre (+0.5 on each axis) to the player's
			// centre; beyond 2.8 units, or once the machine is gone, the panel closes.
			Vector2 vecToPos = (Vector2)m_openAutobuilderPos + .5f * Vector2.one - G.m_player.PosCenter;
			if (vecToPos.magnitude > 2.8f || GetOpenRecipes() == null)
				Close();
		}

		//update
		if (IsOpen())
		{
			//update filter btns
			for (int i = 0; i < m_btFilters.Count - 1; ++i)
			{
				if (m_btFilters[i].IsClicked(true))
					m_filterIndex = i;
				m_btFilters[i].m_isHL = i == m_filterIndex;
			}
			if (m_btFilters[m_btFilters.Count-1].IsClicked(true))
				m_filterAdds = !m_filterAdds;
			m_btFilters[m_btFilters.Count - 1].m_isHL = m_filterAdds;

			//update recipes
			int iGroup = 0, iRecipe = 0, iPy = -90, xPos = 0;
			string lastGroupName = string.Empty;
			recipesOpening = GetOpenRecipes();
			bool isAllFree = autoBuilderOpening != null ? autoBuilderOpening.m_allFree : false;
			bool isJustUpgraded = false;
			// Layout runs two columns: xPos toggles between 0 and 350, and the right column steps
			// iPy back up 72 so that both items of a pair share a row.
			for (int i = 0; i < recipesOpening.Count; ++i)
			{
				CRecipe recipe = recipesOpening[i];
				CItem recipeItem = recipe.m_out.m_item;

				//filtter
				if (FiltersTypes[m_filterIndex] != null && recipeItem.GetType() != FiltersTypes[m_filterIndex] && !recipeItem.GetType().IsSubclassOf(FiltersTypes[m_filterIndex]))
					continue;
				// Weapons and non-consumable devices are hidden once a stack of them exists,
				// unless the extra button is toggled on.
				if (!m_filterAdds && ((recipeItem is CItem_Weapon || (recipeItem is CItem_Device && !(recipeItem as CItem_Device).m_isConsummable)) && SItems.GetStack(recipeItem) != null && SItems.GetStack(recipeItem).m_nb >= 0))
					continue; //as it not consummable and you already have one, don't display its recipe

				//group display
				if (recipe.m_groupId != lastGroupName && recipe.m_groupId != recipesOpening[0].m_groupId)
				{
					lastGroupName = recipe.m_groupId;
					// Group labels and recipe rows are pooled and reused by index; extra entries
					// are only hidden, never destroyed.
					if (m_txtGroups.Count <= iGroup)
						m_txtGroups.Add(new CGuiText(this, m_panelScroll.GetScrollChild(), EAnchor.UpperLeft, 20, 0, EAnchor.UpperLeft, string.Empty, 25, GColors.Enum.Blue) { m_textAlign = TextAlignment.Right });
					if (m_txtGroups[iGroup].m_str.IsModified(lastGroupName))
						m_txtGroups[iGroup].SetText(lastGroupName + "  ─────────────────────────────────");
					m_txtGroups[iGroup].m_y = iPy + 20;
					iGroup++;
					iPy -= 50;
					xPos = 0;
				}

				//recipe
				if (m_guiRecipes.Count <= iRecipe)
					m_guiRecipes.Add(new GuiRecipe(this, m_panelScroll.GetScrollChild(), m_spItemLocked, m_guiRecipes.Count));
				GuiRecipe guiRecipe = m_guiRecipes[iRecipe];

				guiRecipe.SetRecipe(recipe, isAllFree);
				if (xPos != 0)
					iPy += 72;
				guiRecipe.m_gui.m_y = iPy;
				guiRecipe.m_gui.m_x = xPos;
				iRecipe++;
				xPos = xPos == 0 ? xPos + 350 : 0;
				iPy -= 72;

				//buttons font
				bool isIn1StackOK = IsStackInInventory(recipe.m_in1, guiRecipe.m_guiIn1, isAllFree || IsAutoBuilderUpgrade(m_openAutobuilderPos, recipe));
				bool isIn2StackOK = IsStackInInventory(recipe.m_in2, guiRecipe.m_guiIn2, isAllFree);
				bool isIn3StackOK = IsStackInInventory(recipe.m_in3, guiRecipe.m_guiIn3, isAllFree);
				guiRecipe.m_guiOut.m_isLocked = (!isIn1StackOK || !isIn2StackOK || !isIn3StackOK) && !G.m_debug;
				guiRecipe.m_guiOut.m_bmpAdditionnal.SetVisible(!(isIn1StackOK && isIn2StackOK && isIn3StackOK));

				//crafting
				if (guiRecipe.m_guiOut.IsClicked(true))
				{
					CraftItem(guiRecipe, recipe, SInputs.shift.IsKey() ? 10 : 1, ref isJustUpgraded, isAllFree);
				}
			}
			// The scroll height is the total downward offset, for example 2 rows starting at -90
			// gives 90 + 144 = 234.
			m_panelScroll.m_zoneHeight = -iPy;
			// An upgrade changes the machine's recipes, so the panel is reopened to refresh its
			// title and the scroll jumps to the end.
			if (isJustUpgraded)
			{
				m_panelScroll.m_zoneHeight = 100000;
				m_panelScroll.SetScrollValue(100000);
				OpenPanel(m_openAutobuilderPos);
			}

			//display in the list the used ones, and hide others
			m_panelCraft.m_height = (int)G.m_screenGuiSize.y - 195;
			m_panelScroll.m_size.y = (int)G.m_screenGuiSize.y - 195 - 60 - 6;
			for (int i = 0; i < m_guiRecipes.Count; ++i)
				m_guiRecipes[i].m_gui.SetVisible(i < iRecipe);
			for (int i = 0; i < m_txtGroups.Count; ++i)
				m_txtGroups[i].SetVisible(i < iGroup);
		}

		//display
		m_panelCraft.SetVisible(IsOpen());
		m_panelScroll.SetVisible(IsOpen());
	}

	//---------------------------------------------------------------------------------------------------------------
	void OpenPanel(int2 autobuilderPos)
	{
		// A zero position is treated as no target and closes the panel instead.
		if ((Vector2)autobuilderPos == Vector2.zero)
			Close();
		else
		{
			m_openAutobuilderPos = autobuilderPos;
			m_panelCraft.SetTitle(GetOpenAutobuilder().Name);
		}
	}

	//---------------------------------------------------------------------------------------------------------------
	void CraftItem(GuiRecipe guiRecipe, CRecipe recipe, int nbToCraft, ref bool isJustUpgraded, bool isAllFree)
	{
		int nbCrafted = 0;

		// With shift held this tries 10 crafts; each pass checks resources again, so it stops
		// crafting once they run out, and the pop text counts only the crafts that succeeded.
		for (int j = 0; j < nbToCraft; ++j)
		{
			bool isUpgrading = IsAutoBuilderUpgrade(m_openAutobuilderPos, recipe);

			//if i8m in debug, don't care about ressources
			bool isIn1StackOK = IsStackInInventory(recipe.m_in1, null, isAllFree || isUpgrading);
			bool isIn2StackOK = IsStackInInventory(recipe.m_in2, null, isAllFree);
			bool isIn3StackOK = IsStackInInventory(recipe.m_in3, null, isAllFree);
			if ((isIn1StackOK && isIn2StackOK && isIn3StackOK) || G.m_debug)
			{
				if (!G.m_debug)
				{
					if (!isUpgrading)
						SItems.RemoveFromInventory(recipe.m_in1.m_item, recipe.m_in1.m_nb, recipe.m_isUpgrade);
					SItems.RemoveFromInventory(recipe.m_in2.m_item, recipe.m_in2.m_nb, false);
					SItems.RemoveFromInventory(recipe.m_in3.m_item, recipe.m_in3.m_nb, false);
				}

				if (!isUpgrading)
				{
					SItems.AddToInventory(recipe.m_out.m_item, recipe.m_out.m_nb, true, true);
					GVars.m_achievNoCraft = false;
				}
				else
				{
					// The upgrade replaces the content id of the grid cell in place; the old
					// machine's stack is removed from the bar first.
					SItems.RemoveItemFromBar(SItems.GetStack(SWorld.Grid[m_openAutobuilderPos.x, m_openAutobuilderPos.y].GetContent()));
					SWorld.Grid[m_openAutobuilderPos.x, m_openAutobuilderPos.y].m_contentId = recipe.m_out.m_item.m_id;
					isJustUpgraded = true;

					if (recipe.m_out.m_item == GItems.autoBuilderMK2)
					{
						GVars.m_autoBuilderLevelBuilt = 2;
						SDataSteam.SetStat("progress", 2);
						GVars.m_achievNoMK2 = false;
					}
					else if (recipe.m_out.m_item == GItems.autoBuilderMK3)
					{
						GVars.m_autoBuilderLevelBuilt = 3;
						SDataSteam.SetStat("progress", 3);
					}
					else if (recipe.m_out.m_item == GItems.autoBuilderMK4)
					{
						GVars.m_autoBuilderLevelBuilt = 4;
						SDataSteam.SetStat("progress", 4);
					}
					else if (recipe.m_out.m_item == GItems.autoBuilderMK5)
					{
						GVars.m_autoBuilderLevelBuilt = 5;
						SDataSteam.SetStat("progress", 5);
					}
				}

				nbCrafted++;
			}
		}

		//pop
		if (nbCrafted > 0)
			SSingletonScreen<SScreenHudWorld>.Inst.AddPopText("+" + nbCrafted * recipe.m_out.m_nb, SMisc.GuiToWorldPoint(guiRecipe.m_guiOut.GetCenter()), SScreenHudWorld.PopTextType.Craft);
	}

	//---------------------------------------------------------------------------------------------------------------
	bool IsAutoBuilderUpgrade(int2 autoBuilderPos, CRecipe recipe)
	{
		return recipe.m_isUpgrade && recipe.m_out.m_item is CItem_MachineAutoBuilder && recipe.m_in1.m_item == SWorld.Grid[autoBuilderPos.x, autoBuilderPos.y].GetContent();
	}

	//---------------------------------------------------------------------------------------------------------------
	void SetText(CGuiItem guiItem, string text, int size)
	{
		guiItem.SetTxtAdditionnal(0,0,0);
		guiItem.m_txtAdditionnal.SetText(text);
		guiItem.m_txtAdditionnal.m_textSize = size;
	}

	//---------------------------------------------------------------------------------------------------------------
	bool IsStackInInventory(CStack stack, CGuiItem guiItemToLockIFN = null, bool skipTests = false)
	{
		int nbInStock = 0;
		// An empty ingredient (no item or zero count) and a skipped test both count as enough with
		// nothing shown; when tests are skipped the count label stays hidden.
		bool isNeeded = stack.m_item != null && stack.m_nb != 0 && !skipTests;
		bool isEnough = !isNeeded;
		if (!skipTests)
		{
			for (int i = 0; i < SItems.InventoryItems.Count; ++i)
			{
				CStack inv = SItems.InventoryItems[i];
				if (inv.m_item == stack.m_item)
				{
					nbInStock = inv.m_nb;
					if (inv.m_nb >= stack.m_nb)
						isEnough = true;
				}
			}
		}

		if (guiItemToLockIFN != null)
		{
			guiItemToLockIFN.m_bmpAdditionnal.SetVisible(!isEnough);
			guiItemToLockIFN.m_txtNb.m_textColor = isEnough ? GColors.Enum.DarkGreen : GColors.Enum.Red;
			// The key nbInStock * 100 + needed rebuilds the text only on change, e.g. 3 owned of 5
			// gives 305; it can collide once the stock reaches 100 or more.
			if (guiItemToLockIFN.m_txtNb.m_str.IsModified(nbInStock * 100 + stack.m_nb))
				guiItemToLockIFN.m_txtNb.m_str.Set(nbInStock, "/", stack.m_nb);
			guiItemToLockIFN.m_txtNb.SetVisible(isNeeded);
			guiItemToLockIFN.m_bmpNb.SetVisible(isNeeded);
		}

		return isEnough;
	}

	//---------------------------------------------------------------------------------------------------------------
	[Serializable]
	public class GuiRecipe
	{
		public CGuiBasic  m_gui;
		public CGuiItem m_guiOut;
		public CGuiText m_txtEqual;
		public CGuiItem m_guiIn1;
		public CGuiItem m_guiIn2;
		public CGuiItem m_guiIn3;

		//---------------------------------------------------------------------------------------------------------------
		public GuiRecipe(SScreen screen, CGui parent, Sprite spItemLocked, int i)
		{
			m_gui				= new CGuiBasic(screen, parent, EAnchor.UpperLeft,  20, 0, EAnchor.Center);
			m_guiOut			= new CGuiItem(screen, m_gui, EAnchor.Center, 50, 0, EAnchor.Center);
			m_txtEqual			= new CGuiText(screen,m_gui, EAnchor.UpperLeft, 90, 0, EAnchor.MiddleLeft, "=", 25, GColors.Enum.Blue);
			m_guiIn1			= new CGuiItem(screen, m_gui, EAnchor.Center, 0, 0, EAnchor.Center);
			m_guiIn1.m_isLocked = true;
			m_guiIn2			= new CGuiItem(screen, m_gui, EAnchor.Center, 0, 0, EAnchor.Center);
			m_guiIn2.m_isLocked = true;
			m_guiIn3			= new CGuiItem(screen, m_gui, EAnchor.Center, 0, 0, EAnchor.Center);
			m_guiIn3.m_isLocked = true;

			m_guiOut		.m_bmpAdditionnal.m_sprite = spItemLocked;
			m_guiIn1		.m_bmpAdditionnal.m_sprite = spItemLocked;
			m_guiIn2		.m_bmpAdditionnal.m_sprite = spItemLocked;
			m_guiIn3		.m_bmpAdditionnal.m_sprite = spItemLocked;

			// An empty recipe starts every new row in a blank, hidden-ingredient state.
			SetRecipe(new CRecipe());
		}

		//---------------------------------------------------------------------------------------------------------------
		public void SetRecipe(CRecipe recipe, bool allFree = false)
		{
			m_guiOut.SetStack(recipe.m_out, true, true, true);
			m_guiIn1.SetStack(allFree ? null : recipe.m_in1, true, true);
			m_guiIn2.SetStack(allFree ? null : recipe.m_in2, true, true);
			m_guiIn3.SetStack(allFree ? null : recipe.m_in3, true, true);
			m_txtEqual.SetVisible(!allFree);

			// An ingredient slot shows its background only when it has an item icon, which leaves
			// empty slots blank.
			m_guiIn1.m_isBackVisible = m_guiIn1.m_bmpItem.IsVisible();
			m_guiIn2.m_isBackVisible = m_guiIn2.m_bmpItem.IsVisible();
			m_guiIn3.m_isBackVisible = m_guiIn3.m_bmpItem.IsVisible();

			// Inputs sit to the right of "=", at 145, 217 and 289.
			m_guiIn1.m_x = 145;
			m_guiIn2.m_x = m_guiIn1.m_x + 72;
			m_guiIn3.m_x = m_guiIn2.m_x + 72;
		}
	}
}
