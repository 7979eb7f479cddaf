/*
 * Draws the in-game HUD every frame: the minimap when a minimap device is equipped, the day clock,
 * the health bar, icons with remaining time for passive or timed devices, and the menu and help
 * buttons. It also handles the in-game hotkeys for Escape, hiding the UI, quick save and load, and
 * help. It ends by letting each inventory item and each living unit draw its own HUD elements. The
 * static m_hideUIOption flag is toggled here and hides most of these widgets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//########################################################################################
public class SScreenHud : SSingletonScreen<SScreenHud>
//########################################################################################
{
	public CGuiBitmap	m_bmpClock;
	public CGuiText		m_txtDays;
	public CGuiBitmap	m_bmpClockNeedle;
	public CGuiText		m_guiHp;
	public CGuiButton	m_btMenu;
	public CGuiButton	m_btHelp;
	public CGuiBasic	m_guiMinimapAnchor;
	public CGuiText		m_guiMinimapCoords;
	/// <summary>
	/// A pool of item widgets that grows on demand and is never shrunk; entries that are not needed
	/// in a frame are hidden.
	/// </summary>
	private List<CGuiItem>	m_guiItemsPassive = new List<CGuiItem>();
	//Option
	public static bool m_hideUIOption = false;

	//------------------------------------------------------------------
	protected override void OnInit()
	//------------------------------------------------------------------
	{
		base.OnInit();
	}

	//------------------------------------------------------------------
	protected override void OnUpdate()
	//------------------------------------------------------------------
	{
		//Minimap
		bool mapDisplayed = SItems.GetBestOfGroupInBar("Minimapper", false, false, true) != null && !SScreenCrafting.IsOpen();
		m_guiMinimapCoords.SetVisible( mapDisplayed );
		if ( mapDisplayed )
		{
			// The map rect has the fixed minimap view size and is centered on the anchor's rect.
			Rect mapRect = new Rect( m_guiMinimapAnchor.GetRect().center.x-SMinimap.MinimapView_GuiSize.x/2f, m_guiMinimapAnchor.GetRect().center.y-SMinimap.MinimapView_GuiSize.y/2, SMinimap.MinimapView_GuiSize.x, SMinimap.MinimapView_GuiSize.y );
			CMesh<CMeshQuad>.Get( this ).DrawGui( mapRect, SSingleton<SMinimap>.m_instance.MinimapRenderTx );
			// The border is padded 5 pixels on every side around the map.
			Rect borderRect = new Rect( mapRect.x - 5, mapRect.y - 5, mapRect.width + 10, mapRect.height + 10 );
			CMeshSprite.DrawGuiSpliced( this, false, borderRect, G.m_main.m_spritePanelBorder, GetColorAlphaModified( GColors.Get(GColors.Enum.Blue) ) );
			m_guiMinimapCoords.SetText( SResources.GetCachedText( "{1}:{2}", G.m_player.PosCell.x, G.m_player.PosCell.y ) );
		}

		//Clock
		m_bmpClock.SetVisible( !m_hideUIOption );
		m_bmpClockNeedle.SetVisible( !m_hideUIOption );
		// The needle angle is −π/2 − clock·2π; clock 0 gives −π/2, and clock 0.25 turns it a
		// further quarter turn to −π.
		m_bmpClockNeedle.m_angle = -Mathf.PI*0.5f-GVars.m_clock*Mathf.PI*2.0f;
		m_txtDays.SetVisible( !m_hideUIOption );
		// The day shown is one more than the nights survived, so the first day displays as day 1.
		m_txtDays.SetText( SLoc.GetText("HUD_DAY", false, GVars.m_nbNightsSurvived+1 ) );
		// The day label jumps between two x offsets depending on whether the clock is in its first
		// or second half.
		m_txtDays.m_x = GVars.m_clock < 0.5f ? -38 : -106;

		//Health
		m_guiHp.SetVisible( !m_hideUIOption && !SGame.CinematicNoUINorSave );
		int hp = Mathf.CeilToInt( G.m_player.GetHp() );
		// The localized string is rebuilt only when the rounded-up HP changes.
		if ( m_guiHp.m_str.IsModified( hp ) )
			m_guiHp.m_str.Set( SLoc.GetText("HP_BAR", false, hp, G.m_player.GetHpMax() ) );
		if ( m_guiHp.IsVisible() )
		{
			// Fill ratio example: 50 HP out of 100 gives a red bar 98 pixels wide inside the
			// 196-pixel inner rect, which is the 200-pixel border minus 2 pixels on each side.
			float hpRatio = G.m_player.GetHp()/G.m_player.GetHpMax();
			Rect rectBorder = new Rect( 0, 10, 200, 30 );
			rectBorder.center = m_guiHp.GetCenter();
			CMesh<CMeshSprite>.Get( this ).DrawGui(	rectBorder, G.m_main.m_spriteWhite, GetColorAlphaModified( GColors.Get(GColors.Enum.BlueLight) ) );
			Rect rectBack = new Rect( rectBorder.x+2, rectBorder.y+2, rectBorder.width-4, rectBorder.height-4 );
			CMesh<CMeshSprite>.Get( this ).DrawGui(	rectBack, G.m_main.m_spriteWhite, GetColorAlphaModified( new Color( 0.2f, 0.2f, 0.2f ) ) );
			Rect rectActual = new Rect( rectBack.x, rectBack.y, rectBack.width*hpRatio, rectBack.height );
			CMesh<CMeshSprite>.Get( this ).DrawGui(	rectActual, G.m_main.m_spriteWhite, GetColorAlphaModified( new Color( 0.8f, 0.0f, 0.0f ) ) );
		}

		//Passive and temporary UI
		int count = 0;
		for ( int i = SItems.InventoryItems.Count - 1; i > 0 ; i-- )
		{
			CItem_Device itemDevice = SItems.InventoryItems[i].m_item as CItem_Device;
			if ( itemDevice != null && !m_hideUIOption )
			{
				CItem_Device activeItem = SItems.GetBestOfGroupInBar( itemDevice.m_groupId, false, false, true );
				// An item is shown if it is passive and is the item actually chosen for its group
				// in the bar, or if its timed effect is running.
				if ( (itemDevice.m_isPassive && activeItem == itemDevice) || itemDevice.IsDurationItemActive() )
				{
					//If not performed to display, create the CGui
					if ( m_guiItemsPassive.Count <= count )
					{
						// A new widget is created only when the pool is too small; the count-th
						// widget sits 56 pixels further left, so the first is at −240 and the
						// second at −296.
						m_guiItemsPassive.Add( new CGuiItem( this, m_guiRoot, EAnchor.UpperRight, -240-56*count, -25 ) );
						m_guiItemsPassive[count].m_isBackVisible = false;
					}
					m_guiItemsPassive[count].SetStack( SItems.InventoryItems[i], true, false, true );
					// The extra number is the whole seconds left, rounded up: last use + duration
					// − current simulation time.
					m_guiItemsPassive[count].SetTxtAdditionnal( Mathf.CeilToInt(itemDevice.m_vars.TimeLastUse + itemDevice.m_duration - GVars.SimuTime), 0, -40 );
					count++;
				}
			}
		}
		// Hides any pooled widgets beyond this frame's count.
		for ( int i = count; i < m_guiItemsPassive.Count; i++  )
			m_guiItemsPassive[i].SetVisible( false, 0.0f );

		//Menu
		m_btMenu.SetVisible( !m_hideUIOption && SGame.Playing && !SGame.CinematicNoUINorSave );
		m_btHelp.SetVisible( !m_hideUIOption && SGame.Playing && !SGame.CinematicNoUINorSave );
		if ( m_btMenu.IsClicked() )
			SSingletonScreen<SScreenPause>.Inst.Activate( false );

		//Escape to close crafting UI or Inventory UI
		if ( SInputs.IsEscapePressedInScreen( this ) )
		{
			// Escape closes crafting first, then the inventory, and opens the pause menu only when
			// neither is open.
			if ( SScreenCrafting.IsOpen() )
				SScreenCrafting.Close();
			else if ( SSingletonScreen<SScreenInventory>.Inst.IsOpen() )
				SSingletonScreen<SScreenInventory>.Inst.Open( false );
			else
				SSingletonScreen<SScreenPause>.Inst.Activate( false );
		}

		//Hide UI
		if ( SInputs.hideUI.IsKeyDown() )
			m_hideUIOption = !m_hideUIOption;

		//Quick save/Load
		if ( !G.m_debug && SInputs.qsave.IsKeyDown() && SSingleton<SGame>.Inst.CheckSave( raiseError: false ) )
			SSingleton<SGame>.Inst.SaveGame( SDataSave.SaveType.QuickSave );
		// Quick load needs the game to be playing; quick save instead depends on CheckSave
		// succeeding without raising an error.
		if ( !G.m_debug && SInputs.qload.IsKeyDown() && SGame.Playing )
			SSingleton<SGame>.Inst.LoadGame();

		//Help page
		if ( !G.m_debug && (SInputs.help.IsKeyDown() && !IsInputLocked()) || m_btHelp.IsClicked() )
			SSingletonScreen<SScreenHelp>.Inst.Activate( false );
		// The help button blinks, highlighted for the first half of every second, until the help
		// screen has been opened once.
		m_btHelp.m_isHighligted = !SSingleton<SDataOptions>.Inst.HelpViewed && Time.time%1.0f < 0.5f;
		
		//Hud items and units
		for ( int i = SItems.InventoryItems.Count - 1; i > 0 ; i-- )
		{
			// Only non-null stacks get their item's HUD callback.
			if ( SItems.InventoryItems[i] != null  )
				SItems.InventoryItems[i].m_item.OnDisplayHud( this );
		}
		for ( int i = 0; i < G.m_units.Count; i++ )
		{
			// Dead or null units are skipped.
			if ( G.m_units[i] != null && G.m_units[i].IsAlive() )
				G.m_units[i].OnDisplayHud( this );
		}
	}
}
