/*
 * Device items run a cooldown gate, a per-group use action and per-frame HUD overlays, with their
 * timing and scan results kept in `m_vars`. A use is allowed only after `m_cooldown` has fully
 * passed since `TimeLastUse`. It is triggered by `UseDevice`, by a left click while the item is
 * selected and no screen has focus, or by the heal key for the best `PotionHP` device in the bar.
 * `OnUse` branches on `m_groupId`: it toggles passive items, consumes potions and drones, starts
 * invisibility, or records metal-detector nodes. `OnDisplayHud` draws from those stored values,
 * and `UseConsumable` restarts the cooldown for every inventory device of the same group.
 */
using System.Collections.Generic;

using UnityEngine;

public class CItem_Device : CItem
{
	/// <summary>
	/// Speed of the radar wave in world units per second. A detector with `m_customValue` 100 gives
	/// a detection time of 100 / 50 = 2 seconds.
	/// </summary>
	public const float	MetalDetectionSpeed = 50f;

	public string		m_groupId;
	public bool			m_isPassive;
	public bool			m_isConsummable;
	/// <summary>
	/// Meaning depends on the group: the shield's maximum, the healed fraction of max HP, the drone
	/// kind (0, 1, anything else), the detector range, or a jetpack flag where 0 makes it sensitive
	/// to backgrounds.
	/// </summary>
	public float		m_customValue;
	public float		m_cooldown;
	public float		m_duration;
	public int			m_armorTileId;

	public CItem_Device(CTile tile, CTile tileIcon, string groupId = null, bool isPassive = false, float customValue = 0) : base(tile, tileIcon)
	{
		m_groupId = groupId;
		m_isPassive = isPassive;
		m_customValue = customValue;
		m_categoryId = "CITEM_DEVICE";
		m_tileTextureName = "items_devices";
	}

	public void UseDevice()
	{
		// The test is strict, so a use succeeds only once the full cooldown has passed after
		// `TimeLastUse`.
		if (GVars.m_simuTimeD > m_vars.TimeLastUse+m_cooldown)
		{
			OnUse();
		}
	}

	public override void OnUpdate()
	{
		base.OnUpdate();

		if (this == SItems.GetItemSelected() && Input.GetMouseButtonDown(0) && SSingleton<SDisplay>.Inst.GetFocus() == null)
		{
			if (GVars.m_simuTimeD > m_vars.TimeLastUse+m_cooldown)
			{
				OnUse();
			}
		}

		// Only the device chosen by `GetBestOfGroupInBar` reacts to the heal key, so one press
		// triggers at most one potion.
		if (SInputs.heal.IsKeyDown() && this == SItems.GetBestOfGroupInBar("PotionHP"))
		{
			if (GVars.m_simuTimeD > m_vars.TimeLastUse+m_cooldown)
			{
				OnUse();
			}
		}

		// The shield regenerates only after 0.5 s without a hit, at half of `m_customValue` per
		// second, capped at `m_customValue`. With a value of 40 it gains 20 per second and refills
		// from 0 in 2 s.
		if(this == GItems.defenseShield && GVars.m_simuTimeD > m_vars.ShieldLastHitTime + 0.5f)
		{
			m_vars.ShieldValue = Mathf.Min(m_vars.ShieldValue + G.m_simuDeltaTime*0.5f*m_customValue, m_customValue);
		}
	}

	public bool IsDurationItemActive()
	{
		// Items with zero duration are never active. Moving `TimeActivation` back (as the
		// invisibility check does with -1) shifts the active window into the past.
		return m_duration > 0 && GVars.m_simuTimeD < m_vars.TimeActivation + m_duration;
	}

	public bool IsJetpackWorking(CUnit unit)
	{
		CSurfaceBg bg = SWorld.Grid[(int)unit.Pos.x, (int)unit.Pos.y].GetBgSurface();
		// The jetpack fails only when `m_customValue` is 0, the background blocks jetpacks and the
		// fractional part of the time is under 0.5. On such backgrounds it therefore works in
		// alternating half-second slots.
		return !(m_customValue == 0 && bg != null && bg.m_preventJetpack && GVars.m_simuTimeD % 1 < 0.5);
	}

	public override void OnDisplayHud(SScreen screen)
	{
		base.OnDisplayHud(screen);

		// Rings are drawn for twice the detection time. A node at the edge of the range starts up
		// to one detection time late and then lives for one more.
		float detectionTime = m_customValue / MetalDetectionSpeed;
		float timeSinceActivation = GVars.SimuTime - m_vars.TimeLastUse;
		if (this == GItems.metalDetector)
		{
			List<Vector2> nodes = m_vars.ItemsDetectedPos;
			if (nodes != null && timeSinceActivation >= 0 && timeSinceActivation < detectionTime * 2.0f)
			{
				CAssetSprite sprite = SResources.GetSprite("particles/particles_big", "radar");
				for (int i = 0; i < nodes.Count; i++)
				{
					// Each node lights up when the wave reaches it, counted from `nodes[0]`, the
					// player's center at scan time. A node 25 units away appears after 0.5 s.
					float nodeTime = (nodes[i] - nodes[0]).magnitude / MetalDetectionSpeed;
					if (timeSinceActivation >= nodeTime && timeSinceActivation < nodeTime + detectionTime)
					{
						// Plays the ping only in the first frame after the wave arrives, not on
						// every frame of the ring.
						if(timeSinceActivation < nodeTime + G.m_simuDeltaTime)
						{
							SAudio.Get("ceilingTurret").Play(nodes[i]);
						}

						Vector2 guipos = SMisc.WorldToGuiPoint(nodes[i]);
						// The ring radius grows at wave speed. Its alpha shrinks for farther nodes
						// and fades out over the node's remaining lifetime.
						float size = SMisc.WorldToGuiDist((timeSinceActivation - nodeTime) * MetalDetectionSpeed);
						CMesh<CMeshSprite>.Get(screen).DrawGui(new Rect(guipos.x - size, guipos.y - size, 2 * size, 2 * size), sprite.Sprite, new Color(1.0f, 1.0f, 1.0f, 0.5f * (1.0f - nodeTime / detectionTime) * Mathf.Clamp01((nodeTime + detectionTime - timeSinceActivation) / detectionTime)), 0.0f, false);
					}
				}
			}
		}

		// Making a sound after activation cancels invisibility; -1 also stops this check from
		// firing again.
		if (m_groupId == "Invisibility" && IsDurationItemActive() && m_vars.TimeActivation > -1 && G.m_player.GetLastTimeMadeSound() > m_vars.TimeActivation)
		{
			m_vars.TimeActivation = -1;
		}

		CCell cell = G.m_mouseCell;
		if (this == GItems.waterDetector && SItems.IsItemInBar(this))
		{
			if (SWorld.GridRect.Contains(G.m_mouseWorldPos) && cell.m_water > 0)
			{
				// Water below 1 is shown as a percentage, and above 1 as a pressure level of 1
				// plus whole tenths over 1. For example, 1.35 gives 1 + 3 = 4.
				string text = cell.m_water < 1? SLoc.GetText("WATER_PERCENT", false, (int)(cell.m_water*100)) : SLoc.GetText("WATER_PRESSURE", false, 1+(int)((cell.m_water-1f)*10f));
				CMesh<CMeshText>.Get("World").Draw(text, G.m_mouseWorldPosInt+new Vector2(0.5f, 0.2f), 0.35f, EAnchor.Center, Color.white);
			}
		}

		if (this == GItems.effeilGlasses && SItems.IsItemInBar(this))
		{
			CAssetSprite arrow_sprite = SResources.GetSprite("particles/particles", "forces_arrow_head");
			Sprite sprite = SSingletonMono<SMain>.Inst.m_spriteWhite;

			// Only cells inside the camera bounds are scanned. Each cell also reads its left and
			// lower neighbour.
			for (int i = (int)G.m_camMin.x; i < G.m_camMax.x; i++)
			{
				for (int j = (int)G.m_camMin.y; j < G.m_camMax.y; j++)
				{
					if (SWorld.Grid[i,j].m_forceX != 0)
					{
						// `m_forceX` of cell i is drawn on its left edge, between cells i-1 and i.
						// If either side adds no forces, only a small green dot is shown.
						if(!SWorld.Grid[i,j].IsContentAddingForces() || !SWorld.Grid[i-1,j].IsContentAddingForces())
						{
							CMesh<CMeshSprite>.Get("World").Draw(new Vector2(i, j+0.5f), Vector2.one*0.15f, sprite, Color.black, 0, true);
							CMesh<CMeshSprite>.Get("World").Draw(new Vector2(i, j+0.5f), Vector2.one*0.1f, sprite, Color.green, 0, true);

						}
						else
						{
							float forceT = SWorld.Grid[i,j].m_forceX;
							// The ratio is `|force|` divided by the wall's `m_forceResist`, taking
							// the worse of the two walls. It maps green (0) to yellow (0.5) to red
							// (1); a ratio of 0.75 gives the colour halfway between yellow and
							// red.
							float forceRatio = Mathf.Max(
								SWorld.Grid[i,j].IsContentAddingForces()? Mathf.Abs(forceT) / (SWorld.Grid[i,j].GetContent() as CItem_Wall).m_forceResist : 0, 
								SWorld.Grid[i-1,j].IsContentAddingForces()? Mathf.Abs(forceT) / (SWorld.Grid[i-1,j].GetContent() as CItem_Wall).m_forceResist : 0
								);

							Color color = forceRatio<0.5f?  Color.Lerp(Color.green, Color.yellow, forceRatio*2f) :  Color.Lerp(Color.yellow, Color.red, forceRatio*2f-1f);

							// 8000 force units equal one world unit of arrow length. The sign
							// picks the direction, and the head is turned 180 degrees for negative
							// forces.
							float visualForce = forceT / 8000f;

							CMesh<CMeshSprite>.Get("World").Draw(new Vector2(i + visualForce / 2, j+0.5f), new Vector2(visualForce, 0.15f), sprite, Color.black, 0, false);
							CMesh<CMeshSprite>.Get("World").Draw(new Vector2(i + visualForce / 2.0f, j+0.5f), new Vector2(Mathf.Max(0, Mathf.Abs(visualForce)-0.05f), 0.1f), sprite, color, 0, false);
							CMesh<CMeshSprite>.Get("World").Draw(new Vector2(i + visualForce, j+0.5f), 1f, arrow_sprite.Sprite, color, (visualForce < 0 )? 180 : 0, false);
						}
					}

					// Same drawing for `m_forceY` on the bottom edge, between cells j-1 and j,
					// with heads at 90 or 270 degrees.
					if (SWorld.Grid[i,j].m_forceY != 0)
					{
						if(!SWorld.Grid[i,j].IsContentAddingForces() || !SWorld.Grid[i,j-1].IsContentAddingForces())
						{
							CMesh<CMeshSprite>.Get("World").Draw(new Vector2(i+0.5f, j), Vector2.one*0.15f, sprite, Color.black, 0, true);
							CMesh<CMeshSprite>.Get("World").Draw(new Vector2(i+0.5f, j), Vector2.one*0.1f, sprite, Color.green, 0, true);
						}
						else
						{
							float forceT = SWorld.Grid[i,j].m_forceY;
							float forceRatio = Mathf.Max(
								SWorld.Grid[i,j].IsContentAddingForces()? Mathf.Abs(forceT) / (SWorld.Grid[i,j].GetContent() as CItem_Wall).m_forceResist : 0, 
								SWorld.Grid[i,j-1].IsContentAddingForces()? Mathf.Abs(forceT) / (SWorld.Grid[i,j-1].GetContent() as CItem_Wall).m_forceResist : 0
								);
							Color color = forceRatio<0.5f?  Color.Lerp(Color.green, Color.yellow, forceRatio*2f) :  Color.Lerp(Color.yellow, Color.red, forceRatio*2f-1f);
							float visualForce = forceT / 8000f;

							CMesh<CMeshSprite>.Get("World").Draw(new Vector2(i+0.5f, j + visualForce / 2.0f), new Vector2(0.15f, visualForce), sprite, Color.black, 0, false);
							CMesh<CMeshSprite>.Get("World").Draw(new Vector2(i+0.5f, j + visualForce / 2.0f), new Vector2(0.1f, Mathf.Max(0, Mathf.Abs(visualForce)-0.05f)), sprite, color, 0, false);
							CMesh<CMeshSprite>.Get("World").Draw(new Vector2(i+0.5f, j + visualForce), 1f, arrow_sprite.Sprite, color, (visualForce < 0 )? 270 : 90, false);
						}
					}
				}
			}
		}
	}

	protected void OnUse()
	{
		CStack ownStack = SItems.GetStack(this);

		// Passive items toggle even with an empty stack. A jetpack with `m_customValue` 0 also
		// resets its energy when toggled.
		if (m_isPassive)
		{
			m_vars.IsPassiveItemOn = !m_vars.IsPassiveItemOn;
			if (m_groupId == "Jetpack" && m_customValue == 0)
			{
				m_vars.SetVar("JetpackEnergy", 0);
			}
		}

		// Every other effect needs a group and at least one item in the owning stack.
		if(m_groupId != null && ownStack != null && ownStack.m_nb > 0)
		{

			if(m_isConsummable)
			{
				// Does nothing at full HP, so no potion is wasted. The heal is a fraction of max
				// HP cast to ushort: 0.25 × 200 gives 50.
				if(m_groupId == "PotionHP" && G.m_player.GetHp() != G.m_player.GetHpMax())
				{
					G.m_player.AddHp((ushort)(m_customValue*G.m_player.GetHpMax()));
					UseConsumable(ownStack, SAudio.Get("potions"));
				}
			
				// These groups are only consumed and timed in this method; no effect is applied
				// here.
				if(m_groupId == "PotionHPRegen" || m_groupId == "PotionCritics" || m_groupId == "PotionArmor" || m_groupId == "PotionSpeed")
				{
					UseConsumable(ownStack, SAudio.Get("potions"));
				}

				if(m_groupId == "Drone")
				{
					m_vars.TimeActivation = m_vars.TimeLastUse = GVars.SimuTime;
					Vector2 pos = G.m_player.PosCenter + Vector2.up;
					// Spawns one cell above the player's center when that cell is passable,
					// otherwise at the center. A value of 0 gives the basic drone, 1 the combat
					// drone, and anything else the war drone.
					pos = SWorld.Grid[(int)pos.x, (int)pos.y].IsPassable()? pos : G.m_player.PosCenter;
					SSingleton<SUnits>.Inst.SpawnUnit(m_customValue == 0 ? GUnits.drone : (m_customValue == 1 ? GUnits.droneCombat : GUnits.droneWar), pos, -1);
					UseConsumable(ownStack, default(CSound));
				}
			}

			if(m_groupId == "Invisibility" )
			{
				m_vars.TimeActivation = m_vars.TimeLastUse = GVars.SimuTime;
			}

			if(m_groupId == "MetalDetector" )
			{
				m_vars.TimeActivation = m_vars.TimeLastUse = GVars.SimuTime;

				// `Node 0` is the player's center and is the origin for the wave timing in
				// `OnDisplayHud`.
				List<Vector2> nodes = new List<Vector2>();

				nodes.Add(G.m_player.PosCenter);
				SAudio.Get("ceilingTurret").Play(G.m_player.Pos);

				float squaredRange = m_customValue * m_customValue;
				int rangeInt = Mathf.CeilToInt(m_customValue);
				// Loops over x and y from -rangeInt to rangeInt-1. Cells outside `GridRectM2` are
				// skipped, and the rest are kept only if they lie strictly inside the circular
				// range.
				for (int x = -rangeInt; x < rangeInt; x++)
				{
					for (int y = -rangeInt; y < rangeInt; y++)
					{
						int2 p = G.m_player.PosCell + new int2(x,y);
						if (!SWorld.GridRectM2.Contains(p))
						{
							continue;
						}

						CItem_Mineral mineral = SWorld.Grid[p.x, p.y].GetContent() as CItem_Mineral;
						if (mineral != null && mineral.m_canBeMetalDetected)
						{
							if ((p - G.m_player.PosCell ).sqrMagnitude < squaredRange)
							{
								// Each detected mineral gets a random point inside its cell, so
								// the rings do not sit on the grid.
								nodes.Add(new Vector2(p.x + Random.value, p.y + Random.value));
							}
						}
					}
				}

				m_vars.ItemsDetectedPos = nodes;
			}
		}
	}

	private void UseConsumable(CStack ownStack, CSound sound)
	{
		// Beyond the stack decrement, the loop restarts the cooldown on every device of the same
		// group in the inventory, so sibling items share one cooldown. Empty slots are skipped.
		ownStack.m_nb -= 1;
		SMisc.PlaySound(sound, G.m_player.PosCenter);

		for(int i = 0; i< SItems.InventoryItems.Count; ++i)
		{
			CItem_Device item = SItems.InventoryItems[i] != null ? SItems.InventoryItems[i].m_item as CItem_Device : null;
			if(item != null &&  item.m_groupId == m_groupId)
			{
				item.m_vars.TimeActivation = item.m_vars.TimeLastUse = GVars.SimuTime;
			}
		}
	}
}
