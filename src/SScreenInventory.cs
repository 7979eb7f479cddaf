/*
 * Runs the in-game inventory screen: a stock panel that lists owned stacks grouped by category, an
 * items bar of shortcut slots, a drag-and-drop ghost item, and placement of the selected or
 * dragged item into world cells. Each OnUpdate first toggles the open state, then calls
 * UpdateStock, UpdateBar, UpdateDrag and TryPlaceSelectedItem in that order, and OnPostUpdate
 * draws heat overlays over bar weapons. One ghost widget, m_guiDrag, is shared by all of them:
 * drag code moves it with the mouse, and placement code rescales it and snaps it onto the target
 * cell as a preview. Drag state lasts across frames and ends on any left mouse release. Wire
 * painting keeps its own stroke state in m_wirePlacing and m_wireIsAdded.
 */
using System.Collections.Generic;

using UnityEngine;


public class SScreenInventory: SSingletonScreen<SScreenInventory>
{
    public CGuiPanel m_panelStock;
    public CGuiScroll m_stockScroll;

    public CGuiBasic m_guiItemsBar;
    public CGuiButton m_btOpenInventory;

    public Sprite m_spWeaponClip;
    public Sprite m_spWeaponClipLarge;
    public Sprite m_spItemCooldown;
    public Sprite m_spRemoveWire;
    public Sprite m_spItemOn;
    public Sprite m_spItemOff;

    /// <summary>
    /// Columns per category row in the stock grid. UpdateBar also adds it to the shortcut slot
    /// while itemsRight is held, and UpdateStock subtracts it when placing category headers.
    /// </summary>
    private const int nbCols = 10;

    /// <summary>
    /// Pooled category header texts. The pool grows on demand and never shrinks; unused entries are
    /// just hidden.
    /// </summary>
    private List<CGuiText> m_txtTypes = new List<CGuiText>();

    /// <summary>
    /// Pooled stock widgets, reused in list order each frame.
    /// </summary>
    private List<CGuiItem> m_guiStockItems = new List<CGuiItem>();
    /// <summary>
    /// One widget per SItems.ItemsBarStacks entry, so the list index equals the bar slot.
    /// </summary>
    private List<CGuiItem> m_guiBarItems = new List<CGuiItem>();
    /// <summary>
    /// The ghost widget shown under the mouse while dragging and as the placement preview.
    /// </summary>
    private CGuiItem m_guiDrag;

    private bool m_isOpen;

    /// <summary>
    /// Copied from SScreenHud.m_hideUIOption on every update.
    /// </summary>
    private bool m_inventoryHidden;

    // Drag
    //
    enum Drag
    {
        No,
        FromStock,
        FromBar
    }
    /// <summary>
    /// Where the current drag came from. It stays set across frames until a left mouse release.
    /// </summary>
    private Drag m_drag = Drag.No;
    /// <summary>
    /// Mouse GUI position at drag start; the ghost sits at the source center plus the mouse
    /// movement since then.
    /// </summary>
    private Vector2 m_dragStartMousePos = Vector2.zero;
    private CGuiItem m_dragGuiSource;
    /// <summary>
    /// Time of the last drag start. A new press within 0.2 s of it counts as a quick second click
    /// in TryStartDrag.
    /// </summary>
    private float m_dragStartTime = 0;

    /// <summary>
    /// Selection to restore with the lastSelection key.
    /// </summary>
    private CStack m_itemsBarSelectedPrevious;

    // Item placement
    //
    private bool m_wirePlacing = false;
    /// <summary>
    /// Mode of the current wire stroke: true adds wires, false removes them. It is fixed at
    /// mouse-down from the first edge's state.
    /// </summary>
    private bool m_wireIsAdded = false;
    /// <summary>
    /// 0 tests Flag_HasWireRight and draws wire.m_tile; 1 tests the next flag bit and draws
    /// m_tileAlternative.
    /// </summary>
    private int m_wireDir = 0;

    public SScreenInventory() {}

    public bool IsOpen() { return m_isOpen; }
    public void Open(bool value) { m_isOpen = value; }

    protected override void OnInit()
    {
        // Lays the slots out centered on the bar, 72 units apart: x = 72*(i - n/2) - 50. With n =
        // 10, slot 0 is at -410 and slot 9 is at 238.
        for (int i = 0; i < SItems.ItemsBarStacks.Length; i++)
        {
            CGuiItem newItem = new CGuiItem(this, m_guiItemsBar, EAnchor.LowerLeft, (int)(72 * (i - SItems.ItemsBarStacks.Length / 2.0f)) - 2 * 25, 44, EAnchor.Center);
            newItem.m_bmpAdditionnal.m_sprite = m_spItemCooldown;

            m_guiBarItems.Add(newItem);
            // Labels each bar widget with its own slot index.
            newItem.SetShortcut(i);

            // Item passive icon
            newItem.m_bmpAdditionnal2 = new CGuiBitmap(this, newItem, EAnchor.UpperLeft, 4, -4, EAnchor.UpperLeft);
            newItem.m_bmpAdditionnal2.SetVisible(false);
        }

        // Puts the open button 100 units right of the last slot, for example at 338 when that slot
        // is at 238.
        m_btOpenInventory.m_x = m_guiBarItems[m_guiBarItems.Count - 1].m_x + 4 * 25;

        //
        m_guiDrag = new CGuiItem(this, m_guiRoot, EAnchor.Center, 0, 0, EAnchor.Center);
        m_guiDrag.m_isBackVisible = false;
        m_guiDrag.m_txtNb.SetVisible(false);
        m_guiDrag.m_bmpNb.SetVisible(false);
        m_guiDrag.m_txtNb.m_shadow = true;
        m_guiDrag.HideTooltip();
        m_guiDrag.m_bmpItem.m_color = new Color(1, 1, 1, 0.66f);

        // On the ghost, the extra bitmap marks a wire edge about to be removed. Only the wire
        // preview shows it.
        m_guiDrag.m_bmpAdditionnal.m_sprite = m_spRemoveWire;
    }

    protected override void OnActivate()
    {
        // Each activation starts with the stock panel closed.
        m_panelStock.SetVisible(false);
        m_isOpen = false;

        // Resets each header's change check so the next UpdateStock sets its localized text again.
        for (int i = 0; i < m_txtTypes.Count; i++)
            m_txtTypes[i].m_str.IsModified(string.Empty);
    }

    protected override void OnUpdate()
    {
        // The toggle is ignored while the game is paused.
        if (SInputs.inventory.IsKeyDown() || m_btOpenInventory.IsClicked())
            if (!G.m_isPaused)
                m_isOpen = !m_isOpen;

        // Cannot have inventory open if save screen is open
        if (SScreenSave.Inst.IsActive(/*update*/ true))
            m_isOpen = false;

        m_inventoryHidden = SScreenHud.m_hideUIOption;

        // Order matters. Stock and bar widgets are refreshed, and locked while m_drag is still set
        // from earlier frames, before UpdateDrag hit-tests them. TryPlaceSelectedItem runs after
        // UpdateDrag, so it sees whether a drag started this frame and may override the ghost's
        // default scale.
        UpdateStock();
        UpdateBar();
        UpdateDrag();
        TryPlaceSelectedItem();

        m_guiItemsBar.SetVisible(!m_inventoryHidden);
        m_btOpenInventory.SetVisible(!m_inventoryHidden);
    }

    protected override void OnPostUpdate()
    {
        // Nothing is drawn while the UI is hidden.
        if (m_inventoryHidden)
            return;

        // Fills each heated bar weapon's slot in half-transparent red, with height scaled by
        // Heating / HeatingMax clamped to 0..1. At half of HeatingMax the fill covers half the
        // slot height, starting at rect.y.
        for (int i = 0; i < SItems.ItemsBarStacks.Length; i++)
        {
            CStack stack = SItems.ItemsBarStacks[i];
            CItem_Weapon weapon = stack?.m_item as CItem_Weapon;
            if (weapon != null && weapon.m_vars.Heating > 0)
            {
                Rect rect = m_guiBarItems[i].GetRect();

                float clipRatio = Mathf.Clamp01(weapon.m_vars.Heating / SItems.HeatingMax);
                float border = 0;
                rect = new Rect(rect.x + border, rect.y + border, rect.width - 2 * border, (rect.height - 2 * border) * clipRatio);

                // Passes clear false so the overlays add to the same mesh this frame.
                CMesh<CMeshSprite>.Get(this, /*clear*/ false).DrawGui(rect, G.m_main.m_spriteWhite, new Color(1, 0, 0, 0.5f));
            }
        }
    }

    private void UpdateStock()
    {
        // Cleared every frame; TryReleaseDragOnStock sets it again later in the frame while a bar
        // item hovers the panel.
        m_panelStock.m_isHL = false;
        m_panelStock.SetVisible(m_isOpen);
        m_stockScroll.SetVisible(m_isOpen);

        if (!m_isOpen)
            return;

        // Hides every pooled widget, then shows again only those used this frame.
        for (int i = 0; i < m_txtTypes.Count; i++)
            m_txtTypes[i].SetVisible(false);
        for (int i = 0; i < m_guiStockItems.Count; i++)
            m_guiStockItems[i].SetVisible(false);

        int nbTexts = 0;
        int nbOwned = 0;
        // Layout cursor in scroll-child coordinates. It starts at 70 and moves down (more
        // negative) as headers and rows are added.
        int y = 70;

        string prevType = null;
        int xEnclosedForType = 0;
        // A new header starts whenever a non-empty stack's category differs from the previous one.
        // Categories are therefore only grouped if InventoryItems keeps them adjacent; an
        // interleaved category gets a second header.
        for (int i = 0; i < SItems.InventoryItems.Count; i++)
        {
            CStack stack = SItems.InventoryItems[i];
            // Empty stacks take no cell and open no header.
            if (stack.m_nb == 0)
                continue;

            CItem item = stack.m_item;
            if (item.m_categoryId != prevType)
            {
                prevType = item.m_categoryId;
                xEnclosedForType = 0;

                if (m_txtTypes.Count <= nbTexts)
                    m_txtTypes.Add(new CGuiText(this, m_stockScroll.GetScrollChild(), EAnchor.UpperLeft, 8, 0, EAnchor.UpperLeft, string.Empty, 34, GColors.Enum.Blue));

                // Text is localized again only when this header's category changes.
                if (m_txtTypes[nbTexts].m_str.IsModified(item.m_categoryId))
                    m_txtTypes[nbTexts].m_str.Set(SLoc.GetText(item.m_categoryId), ":");

                // The header goes 82 units below the cursor. For the first one, y = 70 gives -12,
                // and the cursor then drops 50 to 20.
                m_txtTypes[nbTexts].m_y = y - nbCols - 72;
                m_txtTypes[nbTexts].SetVisible(true);

                nbTexts++;
                y -= 50;
            }

            // The first item of a category, and every tenth after it, starts a new row 72 units
            // lower. The 11th item (index 10) wraps to column 0 of a new row.
            if (xEnclosedForType % nbCols == 0)
                y -= 72;

            if (m_guiStockItems.Count <= nbOwned)
            {
                m_guiStockItems.Add(new CGuiItem(this, m_stockScroll.GetScrollChild(), EAnchor.UpperLeft, 0, 0, EAnchor.Center));
                m_guiStockItems[nbOwned].m_bmpAdditionnal.m_sprite = m_spItemCooldown;
            }

            CGuiItem gi = m_guiStockItems[nbOwned];
            gi.SetStack(stack, /*item=*/true, /*txt=*/true, /*bmp=*/true);
            // x = 42 + 72*column, so column 0 is at 42 and column 9 at 690; items sit 40 below
            // their row line.
            gi.SetXY(42 + 72 * (xEnclosedForType % nbCols), y - 40);
            gi.SetVisible(true);

            // Shows the shortcut badge only when the stack is in a bar slot that has a widget.
            int slot = SItems.GetItemBarSlot(stack);
            if (slot > -1 && slot < m_guiBarItems.Count)
                gi.SetShortcut(slot);
            else
                gi.SetShortcut(-1);

            gi.m_isHL = (stack == SItems.StackSelected);

            UpdateGuiItemCooldown(gi);
            nbOwned++;
            xEnclosedForType++;
        }

        // The panel is 184 units shorter than the GUI height and the scroll is 60 units shorter
        // again. The scroll zone is -y + 90: one category of three items ends at y = -52, giving
        // 142.
        m_panelStock.m_height = (int)G.m_screenGuiSize.y - 2 * 4 * 23;
        m_stockScroll.m_size.y = (int)G.m_screenGuiSize.y - 2 * 4 * 23 - 2 * 30;
        m_stockScroll.m_zoneHeight = -y + 2 * 45;
    }

    private void SelectItemShortcut(int slot)
    {
        // Selects whatever GetItemInSlot returns for the slot.
        SItems.StackSelected = SItems.GetItemInSlot(slot);

        // With the DirectShortcut option on, a non-empty device stack is used at once instead of
        // only being selected.
        if (SDataOptions.DirectShortcut.Value && SItems.StackSelected != null && SItems.StackSelected.m_nb > 0 && SItems.StackSelected.m_item is CItem_Device)
            (SItems.StackSelected.m_item as CItem_Device).UseDevice();
    }
    private void UpdateBar()
    {
        CStack prevStackSelected = SItems.StackSelected;

        // Holding itemsRight moves keys 1..0 from slots 0..9 to slots 10..19. Key 0 maps to the
        // tenth slot.
        int addItem = SInputs.itemsRight.IsKey() ? nbCols : 0;

        if (SInputs.item1.IsKeyDown()) SelectItemShortcut(0 + addItem);
        if (SInputs.item2.IsKeyDown()) SelectItemShortcut(1 + addItem);
        if (SInputs.item3.IsKeyDown()) SelectItemShortcut(2 + addItem);
        if (SInputs.item4.IsKeyDown()) SelectItemShortcut(3 + addItem);
        if (SInputs.item5.IsKeyDown()) SelectItemShortcut(4 + addItem);
        if (SInputs.item6.IsKeyDown()) SelectItemShortcut(5 + addItem);
        if (SInputs.item7.IsKeyDown()) SelectItemShortcut(6 + addItem);
        if (SInputs.item8.IsKeyDown()) SelectItemShortcut(7 + addItem);
        if (SInputs.item9.IsKeyDown()) SelectItemShortcut(8 + addItem);
        if (SInputs.item0.IsKeyDown()) SelectItemShortcut(9 + addItem);

        // Wheel axis times 100, truncated, so axis values below 0.01 in magnitude count as no
        // scroll.
        int scroll = (int)(100.0f * Input.GetAxis("Mouse ScrollWheel"));
        // Cycles only while the stock and crafting screens are closed. Scrolling up steps to lower
        // slots and down to higher ones, wrapped with SMisc.Modulo over the bar count, and stops
        // at the first slot holding a stack. If none does, the selection becomes null; with 10
        // slots at slot 0, scrolling up tries 9, 8 and so on.
        if (!m_isOpen && !SScreenCrafting.IsOpen() && scroll != 0)
        {
            int currentSlot = SItems.GetSlotSelected();
            CStack stack = null;
            for (int i = 1; i <= m_guiBarItems.Count && stack == null; i++)
                stack = SItems.GetItemInSlot(SMisc.Modulo(currentSlot + (scroll > 0 ? -i : i), m_guiBarItems.Count));

            SItems.StackSelected = stack;
        }

        if (SInputs.lastSelection.IsKeyDown())
            SItems.StackSelected = m_itemsBarSelectedPrevious;

        // The previous selection is recorded only when it changed this frame. Pressing
        // lastSelection twice therefore toggles between the same two stacks.
        if (SItems.StackSelected != prevStackSelected)
            m_itemsBarSelectedPrevious = prevStackSelected;

        // Stacks with a count of zero or less get a red count and a half-transparent icon. The
        // highlight follows the selection but is suppressed while the UI is hidden.
        for (int i = 0; i < m_guiBarItems.Count; i++)
        {
            var stack = SItems.ItemsBarStacks[i];
            m_guiBarItems[i].SetStack(stack, /*item=*/true, /*txt=*/true, /*bmp=*/true);

            m_guiBarItems[i].m_txtNb.m_textColor = (stack != null && stack.m_nb <= 0) ? GColors.Enum.Red : GColors.Enum.White;
            m_guiBarItems[i].m_bmpItem.m_color = (stack != null && stack.m_nb <= 0) ? new Color(1, 1, 1, 0.5f) : Color.white;
            m_guiBarItems[i].m_isHL = stack != null && stack == SItems.StackSelected && !m_inventoryHidden;

            // Passive item
            m_guiBarItems[i].m_bmpAdditionnal2.SetVisible(stack != null && stack.m_item is CItem_Device && (stack.m_item as CItem_Device).m_isPassive);
            if (m_guiBarItems[i].m_bmpAdditionnal2.IsVisible())
                m_guiBarItems[i].m_bmpAdditionnal2.m_sprite = (stack.m_item as CItem_Device).m_vars.IsPassiveItemOn ? m_spItemOn : m_spItemOff;

            UpdateGuiItemCooldown(m_guiBarItems[i]);
        }
    }

    private void UpdateDrag()
    {
        // Resets the ghost every frame to 55% scale, no highlight and no wire marker. Placement
        // code later in the frame may override these.
        m_guiDrag.m_bmpItem.m_scale = 55.0f / 100.0f;
        m_guiDrag.m_isHL = false;
        m_guiDrag.m_bmpAdditionnal.SetVisible(false);

        // Stock widgets are hit-tested before bar widgets, and only while the stock is open. A
        // drag that starts from stock is never also started from the bar.
        if (m_drag == Drag.No)
        {
            m_guiDrag.m_stack = null;

            if (m_isOpen)
                TryStartDrag(m_guiStockItems, Drag.FromStock);

            if (m_drag == Drag.No)
                TryStartDrag(m_guiBarItems, Drag.FromBar);
        }
        else
        {
            SDisplay.Inst.AskForFocus(m_guiDrag);
            // The ghost follows the mouse's movement relative to where the drag started.
            Vector2 posGui = m_dragGuiSource.GetCenter() + G.m_mouseGuiPos - m_dragStartMousePos;

            m_guiDrag.SetGuiPos(posGui);

            // All three drop targets are evaluated every drag frame, and each one acts on
            // mouse-up. A stock drop is only considered for items dragged from the bar.
            TryReleaseDragOnBar();
            if (m_drag == Drag.FromBar)
            {
                TryReleaseDragOnStock();
            }
            TryReleaseDragOnWorld();
        }

        // Runs after the release handlers, so they still see the drag source on the frame of
        // release.
        if (Input.GetMouseButtonUp(0))
            m_drag = Drag.No;

        // This overrides the hover visibility set in TryStartDrag. TryPlaceSelectedItem runs
        // afterwards and can show the ghost again as a placement preview.
        m_guiDrag.SetVisible(m_drag != Drag.No);
    }

    private void TryPlaceSelectedItem()
    {
        // Previews or places the selected stack at the mouse cell, but only when no drag is active
        // and the mouse is not over the open stock panel.
        if (m_drag == Drag.No)
            if (!m_isOpen || !m_panelStock.GetRect().Contains(G.m_mouseGuiPos))
                TryPlaceItemOnCell(SItems.StackSelected, new int2(G.m_mouseWorldPos), /*drag=*/false);
    }

    private void TryStartDrag(List<CGuiItem> sourceItems, Drag dragSource)
    {
        // Paused blocks both sources; a stock drag also needs the mouse inside the scroll area.
        if (dragSource == Drag.FromStock && !m_stockScroll.GetRect().Contains(G.m_mouseGuiPos) || G.m_isPaused)
            return;

        for (int i = 0; i < sourceItems.Count; i++)
        {
            if (sourceItems[i].m_stack == null || !sourceItems[i].IsVisible())
                continue;

            // Hovering alone loads the ghost at the widget's center; a click is not needed.
            if (sourceItems[i].GetRect().Contains(G.m_mouseGuiPos))
            {
                m_dragGuiSource = sourceItems[i];
                m_guiDrag.SetStack(sourceItems[i].m_stack, /*item=*/true, /*txt=*/true, /*bmp=*/true);
                m_guiDrag.m_txtNb.SetVisible(false);
                m_guiDrag.m_bmpNb.SetVisible(false);
                m_guiDrag.SetGuiPos(sourceItems[i].GetCenter());
                m_guiDrag.SetVisible(true);

                // On press, the selection is cleared and saved as previous. It is set to the
                // pressed stack only for stock sources, so pressing a bar slot leaves nothing
                // selected.
                if (Input.GetMouseButtonDown(0))
                {
                    m_itemsBarSelectedPrevious = SItems.StackSelected;
                    SItems.StackSelected = null;

                    // Select item on window open
                    if (dragSource == Drag.FromStock)
                        SItems.StackSelected = m_guiDrag.m_stack;

                    // A press within 0.2 s of the last drag start takes the item off the bar and
                    // starts no drag; from stock, it re-adds the item with replace true. For
                    // example, a drag starting at 5.0 followed by a press at 5.15 takes this
                    // branch. The start time is not updated here.
                    if (G.m_timeReal - m_dragStartTime < 0.2f)
                    {
                        SItems.RemoveItemFromBar(m_guiDrag.m_stack);
                        if (dragSource == Drag.FromStock)
                            SItems.AddItemToBarIFP(m_guiDrag.m_stack, /*replace=*/true, false, true);
                    }
                    else
                    {
                        m_dragStartMousePos = G.m_mouseGuiPos;
                        m_drag = dragSource;
                        m_dragStartTime = G.m_timeReal;
                    }
                }
            }
        }
    }

    private void TryReleaseDragOnBar()
    {
        for (int i = 0; i < m_guiBarItems.Count; i++)
        {
            Vector2 d = m_guiBarItems[i].GetCenter() - m_guiDrag.GetCenter();
            // A slot is a target when the ghost center lies within 40 units of it on both axes.
            if (Mathf.Abs(d.x) < 40 && Mathf.Abs(d.y) < 40)
            {
                m_guiBarItems[i].m_isHL = true;

                if (Input.GetMouseButtonUp(0))
                {
                    // Takes the dragged stack off its old slot. For bar drags, the stack in the
                    // target slot moves into that vacated slot, so the two are swapped. The
                    // dragged stack then goes into slot i and becomes selected.
                    int prevSlot = SItems.RemoveItemFromBar(m_guiDrag.m_stack);
                    if (m_drag == Drag.FromBar && prevSlot >= 0)
                        SItems.SetItemToBar(SItems.ItemsBarStacks[i], prevSlot);

                    SItems.SetItemToBar(m_guiDrag.m_stack, i, m_drag == Drag.FromStock);
                    SItems.StackSelected = m_guiDrag.m_stack;
                }
            }
        }
    }
    private void TryReleaseDragOnStock()
    {
        if (!m_isOpen)
            return;

        // Dropping on the stock panel only removes the item from the bar.
        if (m_panelStock.GetRect().Contains(m_guiDrag.GetCenter()))
        {
            m_panelStock.m_isHL = true;

            if (Input.GetMouseButtonUp(0))
                SItems.RemoveItemFromBar(m_guiDrag.m_stack);
        }
    }
    private void TryReleaseDragOnWorld()
    {
        // Runs every drag frame, so the world preview follows the ghost; the actual drop happens
        // only on mouse-up.
        Vector2 p = SMisc.GuiToWorldPoint(m_guiDrag.GetCenter());
        TryPlaceItemOnCell(m_guiDrag.m_stack, new int2(p), /*drag=*/true);
    }

    private void TryPlaceItemOnCell(CStack stack, int2 p, bool fromDragging)
    {
        if (stack == null)
            return;

        CItemCell item = stack.m_item as CItemCell;
        bool isWire = item is CItem_MachineWire;

        bool isInRange = false;
        // Wires get a 5.5-unit reach and other items 3.5, measured from the cell center to the
        // player center. Empty stacks are out of range unless they are wires, so wires can still
        // be removed with none in stock. For example, cell (10,4) with the player at (7,4.5) gives
        // d = (3.5,0), which is in range.
        if (stack != null && (stack.m_nb != 0 || isWire))
        {
            Vector2 d = (Vector2)p + Vector2.one * 0.5f - G.m_player.PosCenter;
            isInRange = d.magnitude <= (isWire ? 5.5f : 3.5f);
        }

        if (!isInRange)
            return;

        if (item == null || item.m_anchor == CItemCell.Anchor.NotPlacable)
            return;

        CItem_Wall wall = item as CItem_Wall;
        bool isBg = wall != null && wall.m_type == CItem_Wall.Type.Backwall;

        // Set drag properties
        var camera = G.m_cameraWorld;
        // World pixels per unit converted to GUI units; the ghost icon is scaled by that size over
        // 128. With a height of 1080, orthographic size 9 and m_guiToScreen 1, this gives 80 and a
        // scale of 0.625.
        float pixelsbyUnit = 1.3333334f * Screen.height / (2.0f * camera.orthographicSize);
        float size = pixelsbyUnit / G.m_guiToScreen;

        m_guiDrag.m_bmpItem.m_scale = size / 128.0f;
        m_guiDrag.m_bmpItem.m_color = Color.white;

        // For the selected-item preview, the stack is loaded into the ghost at the mouse. During a
        // drag the ghost already holds it.
        if (!fromDragging)
        {
            m_guiDrag.SetStack(stack, /*item=*/true, /*txt=*/true, /*bmp=*/true);
            m_guiDrag.m_bmpNb.SetVisible(false);
            m_guiDrag.SetVisible(true);
            m_guiDrag.SetGuiPos(G.m_mouseGuiPos);
        }

        // When anchoring fails, the ghost stays unsnapped at the mouse or drag position.
        if (!item.CanItemBeAncheredAt(p, /*ignoreItem=*/true))
            return;

        if (isWire)
        {
            TryPlaceItemOnCell_Wire(stack, p);
            return;
        }

        if (item.IsBlock() && SUnits.Inst.IsUnitInCell(p, true))
            return;

        // Snaps the preview onto the cell center.
        Vector2 posGui = SMisc.WorldToGuiPoint(p + Vector2.one * 0.5f);
        m_guiDrag.SetGuiPos(posGui);

        m_guiDrag.m_isHL = true;
        // Reversible items are flipped when the player stands right of the cell center: cell x =
        // 10 with the player at 11 flips, because 11 > 10.5.
        bool isXReversed = item.m_isReversable ? (G.m_player.Pos.x > p.x + 0.5f) : false;
        m_guiDrag.m_bmpItem.m_inverseX = isXReversed;

        if (item is CItem_Defense)
            (item as CItem_Defense).DisplayRangeLine(p, isXReversed);

        // Drop
        if (SWorld.Grid[p.x, p.y].GetContent() != item &&
            (fromDragging && Input.GetMouseButtonUp(0) || !fromDragging && Input.GetMouseButton(0)))
        {
            // One item is taken from the inventory first; the world changes only if that succeeds.
            bool success = SItems.RemoveFromInventory(item, /*nb=*/1);
            if (success)
            {
                // Replace parent wall
                var parentWall = SWorld.Grid[p.x, p.y].GetContent() as CItem_Wall;
                // The old wall is replaced only when both walls receive forces.
                if (parentWall != null && parentWall.IsReceivingForces() && wall.IsReceivingForces())
                    SWorld.Inst.ReplaceWall(p, parentWall, wall);

                // Backwalls are set with forceWall.
                SWorld.Inst.SetContent(p, item, /*forceWall=*/isBg);
                if (isXReversed)
                    SWorld.Grid[p.x, p.y].SetFlag(CCell.Flag_IsXReversed);
            }
            else
            {
                // On failure, logs the whole inventory with counts.
                string inventoryStr = string.Empty;
                for (int i = 0; i < SItems.InventoryItems.Count; i++)
                    inventoryStr += SItems.InventoryItems[i].m_item.Name + "(" + SItems.InventoryItems[i].m_nb + "), ";
                Debug.LogWarning(Time.frameCount + " Trying to place an item '" + item.Name + "' not present in inventory " + inventoryStr);
            }
        }
    }

    private void TryPlaceItemOnCell_Wire(CStack stack, int2 p)
    {
        CItem_MachineWire wire = stack.m_item as CItem_MachineWire;

        Vector2 mousePos = G.m_mouseWorldPos;

        // The mouse, biased by 0.1, counts as near the center when it is within 0.25 of it on both
        // axes; no wire is then placed. An offset of (0.1,0.2) is near.
        Vector2 offsetFromCenter = G.m_mouseWorldPos + Vector2.one * 0.1f - (p + new Vector2(0.5f, 0.5f));
        bool isCloseFromCenter = 0.5f - Mathf.Abs(offsetFromCenter.y) > 0.25f && 0.5f - Mathf.Abs(offsetFromCenter.x) > 0.25f;

        // Picks the cell edge nearest the mouse. In the lower-left triangle of a cell (fractions
        // summing below 1), the edge belongs to the lower or left neighbour. Mouse (5.3,7.1)
        // biases to (5.4,7.2), giving cell (5,6). The y offset 1.1 exceeds the x offset 0.3, so
        // the direction is 1: the top edge of (5,6).
        p = new int2((int)(G.m_mouseWorldPos.x + 0.1f), (int)(G.m_mouseWorldPos.y + 0.1f));
        if ((G.m_mouseWorldPos.x + 0.1f) % 1.0f + (G.m_mouseWorldPos.y + 0.1f) % 1.0f < 1.0f)
            p += (G.m_mouseWorldPos.x + 0.1f) % 1.0f > (G.m_mouseWorldPos.y + 0.1f) % 1.0f ? -int2.up : -int2.right;

        m_wireDir = mousePos.y - p.y > mousePos.x - p.x ? 1 : 0;

        bool wasWired = SWorld.Grid[p.x, p.y].HasFlag(CCell.Flag_HasWireRight << m_wireDir);
        bool canWire = wire.CanWireBePlacedAt(p, m_wireDir);

        // The ghost is hidden when no wire can go there; otherwise it snaps to the cell. The count
        // text is shown only when the stack is empty.
        if (!canWire || isCloseFromCenter)
            m_guiDrag.SetVisible(false);
        else
        {
            Vector2 posGui = SMisc.WorldToGuiPoint(p + Vector2.one * 0.5f);
            m_guiDrag.SetGuiPos(posGui);
            m_guiDrag.m_bmpItem.m_tile = (m_wireDir == 0 ? wire.m_tile : wire.m_tileAlternative);
            m_guiDrag.m_txtNb.SetVisible(stack.m_nb == 0);

            // The remove marker shows while a removing stroke is active, or, with no stroke
            // active, over an edge that is already wired. It is offset toward the right edge for
            // direction 0 and the top edge for direction 1.
            if (m_wirePlacing && !m_wireIsAdded || !m_wirePlacing && wasWired)
            {
                m_guiDrag.m_bmpAdditionnal.SetVisible(true);
                m_guiDrag.m_bmpAdditionnal.m_x = (m_wireDir == 1 ? 0 : 20);
                m_guiDrag.m_bmpAdditionnal.m_y = (m_wireDir == 0 ? 0 : 20);
            }
        }

        if (m_wirePlacing && !Input.GetMouseButton(0))
            m_wirePlacing = false;

        // A stroke's mode is the inverse of the first edge's state. One stroke therefore only adds
        // or only removes, and can be dragged across many edges.
        if (!m_wirePlacing && Input.GetMouseButtonDown(0))
        {
            m_wirePlacing = true;
            m_wireIsAdded = !SWorld.Grid[p.x, p.y].HasFlag(CCell.Flag_HasWireRight << m_wireDir);
        }

        // Wire replacement
        //
        if (m_wirePlacing && Input.GetMouseButton(0) && !isCloseFromCenter && canWire && m_wireIsAdded != wasWired)
        {
            if (!m_wireIsAdded || stack.m_nb > 0)
            {
                stack.m_nb += wasWired ? 1 : -1;
                SWorld.Grid[p.x, p.y].SetFlag(CCell.Flag_HasWireRight << m_wireDir, !wasWired);
            }
        }
    }

    private void UpdateGuiItemCooldown(CGuiItem guiItem)
    {
        // A widget is locked when it is empty, during any drag, or while its device is still
        // cooling down in simulation time.
        CItem_Device device = guiItem.m_stack != null ? guiItem.m_stack.m_item as CItem_Device : null;
        guiItem.m_isLocked = guiItem.m_stack == null || m_drag != Drag.No ||
            (device != null && GVars.m_simuTimeD < device.m_vars.TimeLastUse + device.m_cooldown);

        guiItem.m_bmpAdditionnal.SetVisible(device != null && GVars.m_simuTimeD < device.m_vars.TimeLastUse + device.m_cooldown);

        // Shows the seconds left, rounded up, or -1 for non-devices. With last use at 10, cooldown
        // 5 and time 12.3, this gives ceil(2.7) = 3.
        guiItem.SetTxtAdditionnal(
            device != null ? Mathf.CeilToInt(device.m_vars.TimeLastUse + device.m_cooldown - GVars.SimuTime) : -1,
            0, 20);
    }
}
