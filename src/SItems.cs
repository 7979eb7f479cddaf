/*
 * Keeps the player's item state: an inventory of stacks sorted by item id, a fixed item bar whose
 * slots point at those same stack objects, loose pickups in the world, and short-lived lightning
 * strikes. OnInit builds the global item list by reflection over GItems, with index 0 reserved as
 * null so real ids start at 1, plus a plugin-data array indexed the same way. Each simulation
 * step, OnUpdateSimu finds the activable thing nearest the mouse, runs miniaturizor digging and
 * repair, updates inventory items, makes sure an autobuilder exists, and expires pickups and
 * strikes. Save writes item code names before any ids, so Load can remap saved ids through
 * m_itemsIdInSave; Load must read its sections in exactly the order Save writes them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using MoonSharp.Interpreter;
using UnityEngine;


public class SItems : SSingleton<SItems>
{
    /// <summary>
    /// One strike's start and end points, its mode and the simulation time it was created;
    /// OnUpdateSimu drops it once GVars.m_simuTimeD passes m_simuTime plus Duration.
    /// </summary>
    internal class LigthningStrike
    {
        public const float Duration = .5f;

        public float m_simuTime;
        public Vector2 m_startPos;
        public Vector2 m_endPos;
        public LightningStrikeMode m_mode;
    }


    public const float HeatingMax = 1.2f;
    private List<LigthningStrike> m_lightningStrikes = new List<LigthningStrike>();

    /// <summary>
    /// Number of bar slots; it sets the length of m_itemsBarStacks and is written into saves, while
    /// Load reads only 17 slot ids from builds below 265.
    /// </summary>
    public const int ItemsBarNb = 20;

    /// <summary>
    /// One entry per item id, filled in OnInit; entry 0 is a default for the null item.
    /// </summary>
    CItem_PluginData[] m_itemsPluginData;

    /// <summary>
    /// Holds at most one stack per item because AddToInventory_ reuses an existing stack, and it is
    /// re-sorted by id whenever a stack is added.
    /// </summary>
    public List<CStack> m_inventoryItems = new List<CStack>();
    /// <summary>
    /// Slots hold references to stacks from m_inventoryItems, or null when empty; every lookup
    /// compares them by reference.
    /// </summary>
    public CStack[] m_itemsBarStacks = new CStack[ItemsBarNb];
    public List<CPickup> m_pickups = new List<CPickup>();

    /// <summary>
    /// Filled by Load: the index is an item id as saved, the value is the current id with that code
    /// name, or 0 when the name is no longer known.
    /// </summary>
    List<ushort> m_itemsIdInSave;

    /// <summary>
    /// Recomputed every simulation step; it stays null when nothing activable is in reach or a
    /// teleporter arrow wins.
    /// </summary>
    CItemCell m_activableItem;
    public CStack m_stackSelected;
    /// <summary>
    /// Cell centre of the activable item, the ship AI position, or a teleporter arrow position,
    /// depending on which target won this step.
    /// </summary>
    Vector2 m_activableItemPos = Vector2.zero;

    /// <summary>
    /// Time the current miniaturizor action has been held. Each step that does not keep the hold
    /// timer resets it to 0. Wire and backwall removal need more than 0.5, and repair needs more
    /// than 0.2.
    /// </summary>
    float m_miniaturizingDuration = float.MinValue;


    /// <summary>
    /// Static shortcuts to the singleton's fields, so callers need not go through Inst.
    /// </summary>
    public static CItem_PluginData[] ItemsPluginData => Inst.m_itemsPluginData;
    public static List<CStack> InventoryItems => Inst.m_inventoryItems;
    public static List<CPickup> Pickups => Inst.m_pickups;
    public static CStack[] ItemsBarStacks => Inst.m_itemsBarStacks;

    /// <summary>
    /// The selected stack may not be in the bar; GetSlotSelected then returns -1.
    /// </summary>
    public static CStack StackSelected { get => Inst.m_stackSelected; set => Inst.m_stackSelected = value; }
    public static CItemCell ActivableItem => Inst.m_activableItem;
    public static Vector2 ActivableItemPos => Inst.m_activableItemPos;

    internal List<LigthningStrike> LightningStrikes => m_lightningStrikes;

    public static void AddLightningStrike(Vector2 posStart, Vector2 posEnd, LightningStrikeMode mode)
    {
        Inst.m_lightningStrikes.Add(
            new LigthningStrike()
            {
                m_startPos = posStart,
                m_endPos = posEnd,
                m_simuTime = GVars.SimuTime,
                m_mode = mode,
            });
    }

    /// <summary>
    /// When nb is at least 1, the loop runs while i &lt; nb, so a fraction rounds up: nb 2.5
    /// creates pickups at i = 0, 1, 2, which is three. Below 1, nb acts as a probability: 0.3 gives
    /// a 30% chance of one pickup, and 0 or less gives none.
    /// </summary>
    public static void CreatePickup(CItem item, float nb, Vector2 pos, bool withSpeed = true)
    {
        if (nb >= 1f)
        {
            for (int i = 0; i < nb; i++)
            {
                Inst.m_pickups.Add(new CPickup(item, pos, withSpeed));
            }
        }
        else
        {
            if (UnityEngine.Random.value < nb)
            {
                Inst.m_pickups.Add(new CPickup(item, pos, withSpeed));
            }
        }
    }

    /// <summary>
    /// Return the stack for the item. Null if not found.
    /// </summary>
    public static CStack GetStack(CItem item)
    {
        // Linear scan that returns the first stack whose item is the same reference.
        for (int i = 0; i < Inst.m_inventoryItems.Count; i++)
        {
            if (Inst.m_inventoryItems[i].m_item == item) return Inst.m_inventoryItems[i];
        }
        return null;
    }

    /// <summary>
    /// Matches on m_item.m_id, so every stack must have a non-null item. Id 0 matches nothing
    /// because real ids start at 1, which Load relies on for empty bar slots.
    /// </summary>
    public static CStack GetStack(ushort itemId)
    {
        for (int i = 0; i < Inst.m_inventoryItems.Count; i++)
        {
            if (Inst.m_inventoryItems[i].m_item.m_id == itemId) return Inst.m_inventoryItems[i];
        }
        return null;
    }

    public static bool IsInInventory(CItem item)
    {
        CStack stack = GetStack(item);
        // A stack can exist with a count of 0, because RemoveFromInventory keeps emptied stacks
        // unless told otherwise, so the count is checked as well.
        return stack != null && stack.m_nb >= 1;
    }

    public static CStack AddToInventory(CItem item, int nb = 1, bool selectIt = false, bool addItToBarIFN = true)
    {
        return Inst.AddToInventory_(item, nb, selectIt, addItToBarIFN);
    }

    /// <summary>
    /// Returns false and changes nothing when the item is missing or has fewer than nb.
    /// </summary>
    public static bool RemoveFromInventory(CItem item, int nb = 1, bool alsoRemoveStack0 = false)
    {
        return Inst.RemoveFromInventory_(item, nb, alsoRemoveStack0);
    }

    public static CStack GetItemInSlot(int slot)
    {
        // A negative slot, such as the -1 from GetSlotSelected, gives null.
        return slot >= 0 ? Inst.m_itemsBarStacks[slot] : null;
    }

    public static CItem GetItemSelected()
    {
        return Inst.m_stackSelected != null ? Inst.m_stackSelected.m_item : null;
    }

    /// <summary>
    /// Bar index of the selected stack by reference. It is -1 when nothing is selected or the
    /// selected stack is not in the bar. Save writes this value and Load turns it back into a stack
    /// through GetItemInSlot.
    /// </summary>
    public static int GetSlotSelected()
    {
        if (Inst.m_stackSelected != null)
        {
            for (int i = 0; i < Inst.m_itemsBarStacks.Length; i++)
            {
                if (Inst.m_itemsBarStacks[i] == Inst.m_stackSelected) return i;
            }
        }
        return -1;
    }

    public static bool IsItemInBar(CItem item)
    {
        for (int i = 0; i < Inst.m_itemsBarStacks.Length; i++)
        {
            if (Inst.m_itemsBarStacks[i] != null && Inst.m_itemsBarStacks[i].m_item == item) return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the first slot holding this exact stack, or -1.
    /// </summary>
    public static int GetItemBarSlot(CStack stack)
    {
        for (int i = 0; i < Inst.m_itemsBarStacks.Length; i++)
        {
            if (Inst.m_itemsBarStacks[i] == stack) return i;
        }
        return -1;
    }

    public static CItem_Device GetBestOfGroupInBar(string group, bool getLowest = false, bool onlyActiveDurationItems = false, bool skipPassiveItemsOff = true)
    {
        return Inst.GetBestOfGroupInBar_(group, getLowest, onlyActiveDurationItems, skipPassiveItemsOff);
    }

    /// <summary>
    /// Overwrites the slot without clearing the same stack from any other slot. When asked, it
    /// switches a passive device on, and a Jetpack whose m_customValue is 0 also gets its
    /// JetpackEnergy var set to 0.
    /// </summary>
    public static void SetItemToBar(CStack stack, int slot, bool activatePassiveItems = false)
    {
        Inst.m_itemsBarStacks[slot] = stack;

        if (activatePassiveItems && stack != null && stack.m_item != null && stack.m_item is CItem_Device device && device.m_isPassive)
        {
            device.m_vars.IsPassiveItemOn = true;

            if (device.m_groupId == "Jetpack" && device.m_customValue == 0f)
            {
                device.m_vars.SetVar("JetpackEnergy", 0f);
            }
        }
    }

    /// <summary>
    /// Clears only the first slot holding the stack and returns its index, or -1 if the stack was
    /// not in the bar.
    /// </summary>
    public static int RemoveItemFromBar(CStack stack)
    {
        for (int i = 0; i < Inst.m_itemsBarStacks.Length; i++)
        {
            if (Inst.m_itemsBarStacks[i] == stack)
            {
                Inst.m_itemsBarStacks[i] = null;
                return i;
            }
        }
        return -1;
    }

    public static bool AddItemToBarIFP(CStack stack, bool select = false, bool skipMaterialsAndMinerals = false, bool activatePassiveItems = false)
    {
        return Inst.AddItemToBarIFP_(stack, select, skipMaterialsAndMinerals, activatePassiveItems);
    }

    /// <summary>
    /// Exposes the id remapping table built by the last Load.
    /// </summary>
    internal List<ushort> SaveItemsId => m_itemsIdInSave;


    internal int GetElectriciyProducedByItem(int i, int j)
    {
        // Empty cells produce 0; otherwise the cell's content computes the amount for its
        // position.
        CItemCell item = SWorld.Grid[i, j].GetContent();
        return item != null ? item.GetElectriciyProducedByItem(i, j) : 0;
    }


    /// <summary>
    /// Starts at 1 because index 0 of GItems.Items is the null placeholder.
    /// </summary>
    internal void ResetAllItems()
    {
        for (int i = 1; i < GItems.Items.Count; i++)
        {
            GItems.Items[i].m_vars.Reset();
        }
    }

    /// <summary>
    /// Clears pickups, inventory, bar slots, item vars and strikes, returning item state to empty.
    /// </summary>
    internal void CleanAll()
    {
        for (int i = 0; i < m_pickups.Count; i++)
        {
            if (m_pickups[i] != null) m_pickups[i] = null;
        }
        m_pickups.Clear();
        m_inventoryItems.Clear();
        for (int i = 0; i < Inst.m_itemsBarStacks.Length; i++)
        {
            Inst.m_itemsBarStacks[i] = null;
        }
        ResetAllItems();
        m_lightningStrikes.Clear();
    }



    /// <summary>
    /// Layout: item count, code names from id 1, inventory (id, count) pairs, each inventory item's
    /// vars block, bar length and slot ids, selected slot, then pickups as (id, x, y,
    /// creationTime).
    /// </summary>
    internal void Save(BinaryWriter w)
    {
        // The count includes the null entry at index 0, so Count - 1 names follow; Load's loop
        // starts at 1 to match.
        w.Write(GItems.Items.Count);
        for (int i = 1; i < GItems.Items.Count; i++)
        {
            w.Write(GItems.Items[i].m_codeName);
        }
        w.Write(m_inventoryItems.Count);
        for (int i = 0; i < m_inventoryItems.Count; i++)
        {
            w.Write(m_inventoryItems[i].m_item.m_id);
            w.Write(m_inventoryItems[i].m_nb);
        }
        // Vars blocks come after all the pairs and in the same sorted inventory order; Load relies
        // on that order to give each block to the right item.
        for (int i = 0; i < m_inventoryItems.Count; i++)
        {
            m_inventoryItems[i].m_item.m_vars.Save(w);
        }

        w.Write(Inst.m_itemsBarStacks.Length);
        for (int i = 0; i < Inst.m_itemsBarStacks.Length; i++)
        {
            // Id 0 marks an empty slot; Load maps it back to 0 and then to no stack.
            w.Write(Inst.m_itemsBarStacks[i] == null ? (ushort)0 : Inst.m_itemsBarStacks[i].m_item.m_id);
        }

        // Written as an int, -1 when nothing in the bar is selected.
        w.Write(GetSlotSelected());

        // write the pickups
        w.Write(m_pickups.Count);
        for (int i = 0; i < m_pickups.Count; i++)
        {
            w.Write(m_pickups[i].m_item.m_id);
            w.Write(m_pickups[i].m_pos.x);
            w.Write(m_pickups[i].m_pos.y);
            w.Write(m_pickups[i].m_creationTime);
        }
    }

    internal void Load(BinaryReader r, int build)
    {
        int itemNb = r.ReadInt32();
        // The table is pre-filled with 0, so any saved id whose code name matches no current item
        // resolves to GItems.Items[0], which is null. For example, if id 5 was saved under a name
        // that no longer exists, entry 5 stays 0 and that item is skipped.
        m_itemsIdInSave = new List<ushort>(Enumerable.Repeat((ushort)0, itemNb));
        for (int i = 1; i < itemNb; i++)
        {
            string codeName = r.ReadString();
            // There is no break, so if two items shared a code name the later id would win.
            for (ushort j = 1; j < GItems.Items.Count; j++)
            {
                if (GItems.Items[j].m_codeName == codeName)
                {
                    m_itemsIdInSave[i] = j;
                }
            }
        }
        // The variable is reused, now for the number of inventory pairs.
        itemNb = r.ReadInt32();
        m_inventoryItems.Clear();
        // The items in the save's order, null for one no longer known: their vars blocks follow.
        var itemsInSave = new List<CItem>();
        for (int i = 0; i < itemNb; i++)
        {
            var itemId = m_itemsIdInSave[r.ReadUInt16()];
            var nb = r.ReadInt32();
            itemsInSave.Add(GItems.Items[itemId]);
            if (GItems.Items[itemId] != null)
            {
                // addItToBarIFN is false so bar slots are not filled automatically; the saved bar
                // layout is restored below instead.
                AddToInventory(GItems.Items[itemId], nb, false, false);
            }
        }
        // Item vars are read in the same order they were written, the save's inventory order. An
        // unknown item's block is read into a spare and dropped, so the stream stays aligned.
        for (int i = 0; i < itemsInSave.Count; i++)
        {
            (itemsInSave[i] != null ? itemsInSave[i].m_vars : new CItemVars()).Load(r);
        }

        var itemsBarStacksLength = r.ReadInt32();
        // Saves from builds before 265 hold 17 slot ids and newer ones hold 20. Each iteration
        // reads one id, and slots at or past the saved length are set empty.
        int loopMax = (build < 265) ? 17 : Inst.m_itemsBarStacks.Length;
        for (int i = 0; i < loopMax; i++)
        {
            ushort id = m_itemsIdInSave[r.ReadUInt16()];
            SetItemToBar(i < itemsBarStacksLength && id >= 0 ? GetStack(id) : null, i, false);
        }
        // A saved -1 gives a null selection through GetItemInSlot.
        m_stackSelected = GetItemInSlot(r.ReadInt32());

        // read the pickups
        int pickupNb = r.ReadInt32();
        // Each pickup is an id, an x then a y, and a creation time. C# evaluates arguments left to
        // right, so x is read before y, as Save wrote them.
        for (int i = 0; i < pickupNb; i++)
        {
            var itemId = m_itemsIdInSave[r.ReadInt16()];
            var pickup = new CPickup(GItems.Items[itemId], new Vector2(r.ReadSingle(), r.ReadSingle()), false);
            // A pickup of an item no longer known is dropped.
            if (pickup.m_item != null)
                m_pickups.Add(pickup);
            // The creation time is read even for a dropped pickup, which keeps the stream aligned
            // with the next record.
            pickup.m_creationTime = r.ReadSingle();
        }
    }


    /// <summary>
    /// Ids follow the order GetFields returns, which .NET does not promise to be stable; saves
    /// store code names and Load remaps them for that reason.
    /// </summary>
    protected override void OnInit()
    {
        // add all items to the global list
        GItems.Items = new List<CItem>();
        // Reserves id 0 as "no item".
        GItems.Items.Add(null);
        FieldInfo[] fields = typeof(GItems).GetFields();
        for (int i = 0; i < fields.Length; i++)
        {
            Type fieldType = fields[i].FieldType;
            // Only fields whose type derives from CItem are registered; a field typed exactly
            // CItem is not, since IsSubclassOf excludes the type itself.
            if (fieldType.IsSubclassOf(typeof(CItem)))
            {
                CItem item = fields[i].GetValue(this) as CItem;

                // The code name is the field name; it also forms the localisation key, prefix I_,
                // and is what Save writes.
                item.m_codeName = fields[i].Name;
                item.m_locTextId = "I_" + item.m_codeName;
                // The id is the item's index in GItems.Items, so GItems.Items[id] finds it again.
                item.m_id = (ushort)GItems.Items.Count;
                GItems.Items.Add(item);
            }
        }

        //
        for (int i = 1; i < GItems.Items.Count; i++)
        {
            // Init runs only after every item has its id and code name.
            GItems.Items[i].Init();
        }

        // recipe groups
        GRecipeGroups.Init();

        //
        m_itemsPluginData = new CItem_PluginData[GItems.Items.Count];
        // Entry 0 and entries for items that are not CItemCell keep default values.
        m_itemsPluginData[0] = new CItem_PluginData();
        for (int i = 1; i < GItems.Items.Count; i++)
        {
            m_itemsPluginData[i] = new CItem_PluginData();
            CItemCell item = GItems.Items[i] as CItemCell;
            if (item != null)
            {
                m_itemsPluginData[i].m_weight = (item is CItem_Wall) ? (item as CItem_Wall).m_weight : 0;
                m_itemsPluginData[i].m_electricValue = item.m_electricValue;
                m_itemsPluginData[i].m_electricOutletFlags = item.m_electricityOutletFlags;
                // Encodes the switch kind as 1 to 4 for the four switch items and 0 otherwise; the
                // flags below store booleans as ints 0 or 1.
                m_itemsPluginData[i].m_elecSwitchType = (item == GItems.elecCross) ? 1 :
                    (item == GItems.elecSwitchRelay) ? 2 :
                    (item == GItems.elecSwitch) ? 3 :
                    (item == GItems.elecSwitchPush) ? 4 : 0;
                m_itemsPluginData[i].m_elecVariablePower = (item.m_electricVariablePower ? 1 : 0);
                m_itemsPluginData[i].m_anchor = (int)item.m_anchor;
                m_itemsPluginData[i].m_light = item.m_light;
                m_itemsPluginData[i].m_isBlock = (item.IsBlock()) ? 1 : 0;
                m_itemsPluginData[i].m_isBlockDoor = (item.IsBlockDoor()) ? 1 : 0;
                m_itemsPluginData[i].m_isReceivingForces = (item.IsReceivingForces() ? 1 : 0);
                m_itemsPluginData[i].m_isMineral = (item is CItem_Mineral) ? 1 : 0;
                m_itemsPluginData[i].m_isDirt = (item is CItem_MineralDirt) ? 1 : 0;
                m_itemsPluginData[i].m_isPlant = (item is CItem_Plant) ? 1 : 0;
                m_itemsPluginData[i].m_isLavaPlant = (item is CItem_Plant && (item as CItem_Plant).m_conditions.m_isLavaPlant) ? 1 : 0;
                m_itemsPluginData[i].m_isWaterGenerator = (item == GItems.generatorWater) ? 1 : 0;
                m_itemsPluginData[i].m_isWaterPump = (item == GItems.waterPump) ? 1 : 0;
                m_itemsPluginData[i].m_isLightGenerator = (item == GItems.generatorSun) ? 1 : 0;
                m_itemsPluginData[i].m_isBasalt = (item == GItems.lava) ? 1 : 0;
                m_itemsPluginData[i].m_isLightonium = (item == GItems.lightonium) ? 1 : 0;
                m_itemsPluginData[i].m_isOrganicHeart = (item == GItems.organicRockHeart) ? 1 : 0;
                m_itemsPluginData[i].m_isSunLamp = (item == GItems.lightSun) ? 1 : 0;
            }
        }
    }

    protected override void OnUpdateSimu()
    {
        // Interaction, digging and the autobuilder check run only while the player is alive;
        // pickups and strikes update regardless.
        if (G.m_player.IsAlive())
        {
            //
            m_activableItem = null;
            m_activableItemPos = Vector2.zero;

            // Stays 0 unless a teleporter arrow is nearest the mouse; arrows start at index 1
            // because index 0 is the source teleporter.
            int teleporterIndex = 0;
            if (!SGame.CinematicPlayerNoControl)
            {
                float distMouseItem = float.MaxValue;

                Vector2 posAi = SShipAI.GetAiPos();
                // With a drone item the mouse must be within 1 unit of the AI, since sqrMagnitude
                // below 1 means distance below 1; without one any distance qualifies. Adding 1 to
                // the AI's distance favours cells: an AI 0.4 from the mouse can be beaten by any
                // cell closer than 1.4.
                if ((G.m_mouseWorldPos - posAi).sqrMagnitude < ((SShipAI.GetDroneItem() != null) ? 1f : float.MaxValue) &&
                    !GVars.m_postGame && !SGame.IsRocketPrepOrLaunch())
                {
                    m_activableItemPos = posAi;
                    distMouseItem = (G.m_mouseWorldPos - posAi).magnitude + 1f;
                }

                // Compute the nearest activable item
                for (int i = -5; i < 5; i++)
                {
                    for (int j = -5; j < 5; j++)
                    {
                        Vector2 pos = (Vector2)G.m_player.PosCell + new Vector2(i + .5f, j + .5f);

                        if (!SWorld.IsInWorld(pos, 2)) continue;

                        CItemCell item = SWorld.Inst.GetCellContent(pos);

                        // wires around a node doesn't have any use.
                        if (item == GItems.wallDoor && SWorld.IsWireAroundNode((int)pos.x, (int)pos.y))
                        {
                            continue;
                        }

                        float dist = (pos - G.m_player.PosCenter).magnitude;
                        float distMouse = (pos - G.m_mouseWorldPos).magnitude;
                        // An item wins only if it is activable, within 2.5 of the player's centre
                        // and nearer the mouse than the best so far.
                        if (item != null && item.m_isActivable && dist < 2.5f && distMouse < distMouseItem)
                        {
                            distMouseItem = distMouse;
                            m_activableItem = item;
                            m_activableItemPos = pos;
                        }
                    }
                }

                // compute teleporters arrow highlight
                if (CItem_MachineTeleport.TeleportersPos.Count != 0)
                {
                    m_activableItemPos = Vector2.zero;
                    distMouseItem = float.MaxValue;
                    int2 sourcePos = CItem_MachineTeleport.TeleportersPos[0];
                    for (int t = 1; t < CItem_MachineTeleport.TeleportersPos.Count; t++)
                    {
                        Vector2 p = CItem_MachineTeleport.GetTeleportersArrowPos(t);
                        float distMouse = (p - G.m_mouseWorldPos).magnitude;
                        if (distMouse < distMouseItem)
                        {
                            distMouseItem = distMouse;
                            m_activableItemPos = p + Vector2.one * 0.25f;
                            m_activableItem = null;
                            teleporterIndex = t;
                        }
                    }

                    // close the teleporter menu if we are too far from the player from its spawn position.
                    if ((G.m_player.Pos - (Vector2)sourcePos).magnitude > 2.5f)
                    {
                        // Emptying the list ends the arrow highlighting from the next step onward.
                        CItem_MachineTeleport.TeleportersPos.Clear();
                    }
                }
            }

            if (m_activableItem != null && SInputs.use.IsKeyDown())
            {
                // The float position is turned into an int2 cell for the item.
                m_activableItem.Activate(new int2(m_activableItemPos));
            }

            if (m_activableItem != null && m_activableItem.m_isModeChangeable && SInputs.itemMode.IsKeyDown())
            {
                m_activableItem.ChangeFunction(new int2(m_activableItemPos));
            }

            // teleport
            if (teleporterIndex != 0 && SInputs.use.IsKeyDown())
            {
                // teleporterIndex is nonzero only when an arrow was nearest the mouse this step.
                CItem_MachineTeleport.Teleport(teleporterIndex);
            }

            // update inventory items
            for (int i = 0; i < m_inventoryItems.Count; i++)
            {
                if (m_inventoryItems[i] != null)
                {
                    m_inventoryItems[i].m_item.OnUpdate();
                }
            }

            // miniaturizor 
            CItem_Device item_miniaturizor = GetBestOfGroupInBar("Miniaturizor");
            int2 miniPos = G.m_mouseWorldPosInt;
            CItemCell cItemToRemove = G.m_mouseCell.GetContent();

            bool keepHoldTimer = false;
            // minitarizor destroy
            if (SWorld.GridRect.Contains(G.m_mouseWorldPos) && item_miniaturizor != null && Input.GetMouseButton(1))
            {
                G.m_player.SetItemUsed(item_miniaturizor);

                if (cItemToRemove != null || G.m_mouseCell.GetBackwall() != null)
                {
                    // The target cell's centre must be within 3 of the player's centre.
                    if ((((Vector2)miniPos + .5f * Vector2.one) - G.m_player.PosCenter).magnitude < 3f)
                    {
                        float dmg = item_miniaturizor.m_customValue;
                        // The device's m_customValue is compared with the cell's maximum HP. A
                        // cell that is too hard only shows a message, and only when no other
                        // message is on screen; the basalt text is used when even the MK5 value is
                        // too low.
                        if (cItemToRemove != null && cItemToRemove.m_hpMax > dmg)
                        {
                            //
                            if (SSingletonScreen<SScreenMessages>.Inst.GetNbMessages() == 0)
                            {
                                SSingletonScreen<SScreenMessages>.Inst.AddMessage(SLoc.GetText(cItemToRemove.m_hpMax > GItems.miniaturizorMK5.m_customValue ? "MESSAGE_CANNOT_DIG_BASALT" : "MESSAGE_CANNOT_DIG"), SScreenMessages.MessageType.Red, Vector2.up * 200f, 1f, .1f, .3f);
                            }
                        }
                        else
                        {
                            //
                            Color col = cItemToRemove != null ? cItemToRemove.m_mainColor :
                                G.m_mouseCell.GetBackwall() != null ? G.m_mouseCell.GetBackwall().m_mainColor : new Color32(255, 127, 0, 255);

                            // Counts how many 1/50 boundaries of simulation time were crossed this
                            // step, so about 50 particles a second whatever the step length. For
                            // example, going from 1.03 to 1.05 gives (int)52.5 - (int)51.5 = 1.
                            int emitNb = (int)(GVars.m_simuTimeD * 50) - (int)((GVars.m_simuTimeD - G.m_simuDeltaTimeD) * 50);
                            SParticles.Inst.EmitMultiple(emitNb, new Rect(miniPos.x, miniPos.y, 1, 1), 10, col, SParticles.Type.Miniturizor);

                            G.m_player.MakeSound();
                            SAudio.Get("miniaturizor", "Solo").PlayLoop(G.m_player.Pos, 1f);

                            // remove the item...
                            if (cItemToRemove != null)
                            {
                                // m_customValue acts as damage per second, with at least 1 per
                                // step: 100 with a 0.02 step deals 2, and 10 deals max(1, 0.2) =
                                // 1. The hold timer keeps growing while DoDamageToCell returns
                                // false.
                                keepHoldTimer = !SWorld.Inst.DoDamageToCell(miniPos, (ushort)Mathf.Max(1f, dmg * G.m_simuDeltaTime), 2);
                            }
                            // remove a wire
                            else if (cItemToRemove == null && G.m_mouseCell.GetBackwall() == null && G.m_mouseCell.HasFlag(CCell.Flag_HasWireTop | CCell.Flag_HasWireRight) && m_miniaturizingDuration > .5f)
                            {
                                SWorld.Grid[miniPos.x, miniPos.y].SetFlag(CCell.Flag_HasWireRight, false);
                                SWorld.Grid[miniPos.x, miniPos.y].SetFlag(CCell.Flag_HasWireTop, false);
                                AddToInventory(GItems.electricWire, 1);
                            }
                            // backwall only
                            else if (cItemToRemove == null && G.m_mouseCell.GetBackwall() != null && m_miniaturizingDuration > .5f)
                            {
                                SWorld.Inst.DestroyCell(miniPos,2, true);
                            }
                            else
                            {
                                // Reached while a wire or backwall is still waiting for the 0.5
                                // hold, so the timer keeps counting.
                                keepHoldTimer = true;
                            }
                        }
                    }

                }
            }

            // miniaturizor repair
            CItem_Device selectedItem = GetItemSelected() as CItem_Device;
            // Repair works only when the selected item itself belongs to the Miniaturizor group.
            item_miniaturizor = selectedItem != null && selectedItem.m_groupId == "Miniaturizor" ? selectedItem : null;
            if (SWorld.GridRect.Contains(G.m_mouseWorldPos) && item_miniaturizor != null && Input.GetMouseButton(0))
            {
                G.m_player.SetItemUsed(item_miniaturizor);

                // Only damaged content that is not a CItem_Material is repaired.
                if (cItemToRemove != null && G.m_mouseCell.m_contentHP < cItemToRemove.m_hpMax && !(cItemToRemove is CItem_Material))
                {
                    if ((((Vector2)miniPos + .5f * Vector2.one) - G.m_player.PosCenter).magnitude < 3f)
                    {
                        int emitNb = (int)(GVars.m_simuTimeD * 20) - (int)((GVars.m_simuTimeD - G.m_simuDeltaTimeD) * 20);
                        SParticles.Inst.EmitMultiple(emitNb, new Rect(G.m_player.PosFire.x, G.m_player.PosFire.y, 0f, 0f), 10, cItemToRemove.m_mainColor, SParticles.Type.Reparator, new Rect(miniPos.x + .2f, miniPos.y + .2f, .6f, .6f));

                        // Repair fires once the hold passes 0.2, and the timer then resets, so
                        // repair comes in pulses of m_customValue * 0.12 HP; a value of 50 gives 6
                        // HP per pulse.
                        keepHoldTimer = m_miniaturizingDuration <= .2f;
                        if (!keepHoldTimer)
                        {
                            SWorld.Inst.RepairCell(miniPos, (ushort)(item_miniaturizor.m_customValue * .6f * .2f));
                        }
                    }
                }
            }

            // Resetting to 0 when neither action kept the timer makes each wire, backwall or
            // repair action start its wait again.
            m_miniaturizingDuration = keepHoldTimer ? m_miniaturizingDuration + G.m_simuDeltaTime : 0f;

            // create another autobuilder if there is no autobuilder for a long time in the world.
            if (GVars.m_autoBuilderLastTimeFound == 0)
            {
                GVars.m_autoBuilderLastTimeFound = GVars.SimuTime;
            }

            // After 30 units of simulation time with no stamp refresh, the inventory and pickups
            // are searched. If no autobuilder is found, an MK1 is added without a bar slot; the
            // next check then finds it and refreshes the stamp.
            if (GVars.SimuTime > GVars.m_autoBuilderLastTimeFound + 30f)
            {
                bool builderFound = false;
                for (int i = 0; i < m_inventoryItems.Count; i++)
                {
                    if (m_inventoryItems[i].m_item is CItem_MachineAutoBuilder && m_inventoryItems[i].m_nb > 0)
                    {
                        builderFound = true;
                    }
                }
                if (!builderFound)
                {
                    for (int i = 0; i < m_pickups.Count; i++)
                    {
                        if (m_pickups[i].m_item is CItem_MachineAutoBuilder)
                        {
                            builderFound = true;
                        }
                    }
                }
                if (builderFound)
                {
                    GVars.m_autoBuilderLastTimeFound = GVars.SimuTime;
                }
                else
                {
                    Debug.LogWarning("An autobuilder has been added to the inventory because no one could be found on the world.");
                    AddToInventory(GItems.autoBuilderMK1, 1, false, false);
                }
            }
        }

        // update ...
        for (int i = 0; i < m_pickups.Count; i++)
        {
            // A pickup whose Update returns false is nulled and removed after the loop, so indices
            // do not shift during the iteration.
            bool keep = m_pickups[i].Update();
            if (!keep)
            {
                m_pickups[i] = null;
            }
        }
        m_pickups.RemoveAll(x => x == null);

        for (int i = 0; i < m_lightningStrikes.Count; i++)
        {
            // Strikes expire once their Duration of 0.5 has passed since creation, using the same
            // null-then-RemoveAll pattern.
            if (GVars.m_simuTimeD > m_lightningStrikes[i].m_simuTime + LigthningStrike.Duration)
            {
                m_lightningStrikes[i] = null;
            }
        }
        m_lightningStrikes.RemoveAll(x => x == null);
    }

    private CStack AddToInventory_(CItem item, int nb, bool selectIt, bool addItToBarIFN)
    {
        var stack = GetStack(item);
        if (stack != null)
        {
            // An existing stack just gains nb; only a new stack is sorted and offered to the bar.
            stack.m_nb += nb;
        }
        else
        {
            stack = new CStack(item, nb);
            m_inventoryItems.Add(stack);
            // Keeping the inventory sorted by id fixes the order in which Save writes item vars.
            m_inventoryItems.Sort(InventorySorting);
            if (addItToBarIFN)
            {
                // Materials and minerals are not put in the bar automatically, because
                // skipMaterialsAndMinerals is true here.
                AddItemToBarIFP(stack, selectIt, true);
            }
        }

        // This runs on every add, including adds to an existing stack and during Load: an MK1 sets
        // the built level to 1 and records a progress stat of 1, and the Ultimate sets it to 6.
        if (stack.m_item == GItems.autoBuilderMK1)
        {
            GVars.m_autoBuilderLevelBuilt = 1;
            SDataSteam.SetStat("progress", 1);
        }
        else if (stack.m_item == GItems.autoBuilderUltimate)
        {
            GVars.m_autoBuilderLevelBuilt = 6;
        }

        return stack;
    }

    private bool RemoveFromInventory_(CItem item, int nb, bool alsoRemoveStack0)
    {
        CStack stack = GetStack(item);
        if (stack == null || stack.m_nb < nb) return false;
        stack.m_nb -= nb;
        // An emptied stack is kept, and keeps its bar slot, unless alsoRemoveStack0 is set, in
        // which case it leaves both the bar and the inventory.
        if (alsoRemoveStack0 && stack.m_nb == 0)
        {
            RemoveItemFromBar(stack);
            m_inventoryItems.Remove(stack);
        }
        // The selection is cleared only for an emptied selected stack that is no longer in the
        // bar, for example one just removed by the branch above.
        if (stack.m_nb <= 0 && m_stackSelected == stack && GetSlotSelected() < 0)
        {
            m_stackSelected = null;
        }
        return true;
    }

    private CItem_Device GetBestOfGroupInBar_(string group, bool getLowest, bool onlyActiveDurationItems, bool skipPassiveItemsOff)
    {
        CItem_Device best = null;
        for (int i = 0; i < Inst.m_itemsBarStacks.Length; i++)
        {
            CStack stack = Inst.m_itemsBarStacks[i];
            CItem_Device itemDevice = stack != null ? stack.m_item as CItem_Device : null;
            if (itemDevice != null && itemDevice.m_groupId == group)
            {
                // A later item must be strictly better to replace the best, so ties keep the
                // earlier slot. With getLowest false and values 10 and 20 in the bar, 20 wins;
                // with getLowest true, 10 wins.
                if (best != null && (itemDevice.m_customValue - best.m_customValue) * (getLowest ? -1 : 1) <= 0f)
                {
                    continue;
                }
                // Devices that fail the active-duration or passive-off filters are skipped, so
                // they can never become the best.
                if (onlyActiveDurationItems && !itemDevice.IsDurationItemActive())
                {
                    continue;
                }
                if (skipPassiveItemsOff && itemDevice.m_isPassive && !itemDevice.m_vars.IsPassiveItemOn)
                {
                    continue;
                }
                best = itemDevice;
            }
        }
        return best;
    }

    private bool AddItemToBarIFP_(CStack stack, bool select, bool skipMaterialsAndMinerals = false, bool activatePassiveItems = false)
    {
        // Returns false when skipping materials and minerals, when the stack is already in the
        // bar, or when all 20 slots are full; otherwise the stack fills the first empty slot.
        if (skipMaterialsAndMinerals)
        {
            if (stack.m_item is CItem_Material || stack.m_item is CItem_Mineral)
            {
                return false;
            }
        }

        // Already there
        for (int i = 0; i < Inst.m_itemsBarStacks.Length; i++)
        {
            if (Inst.m_itemsBarStacks[i] == stack)
            {
                return false;
            }
        }
        for (int i = 0; i < Inst.m_itemsBarStacks.Length; i++)
        {
            if (Inst.m_itemsBarStacks[i] == null)
            {
                SetItemToBar(stack, i, activatePassiveItems);
                if (select) m_stackSelected = stack;
                return true;
            }
        }
        return false;
    }

    private int InventorySorting(CStack a, CStack b)
    {
        // Ids are ushort, so the subtraction happens in int and cannot overflow; it orders stacks
        // by ascending id.
        return a.m_item.m_id - b.m_item.m_id;
    }

    public enum LightningStrikeMode
    {
        None,
        Small,
        Big
    }
}
