/*
 * Placed machine cells compute their electrical output per cell. Sensors and generators depend on
 * local light or water, while the clock, toggle, delay and logic gates read the cells at (i-1,
 * j-1) and (i-1, j) and output 0 or 255. Stateful machines pack a state bit and a counter into the
 * cell's custom data. `Init` builds an alternate tile for consumers and switches, `ChangeFunction`
 * cycles a teleport channel, `Activate` handles the rocket top and switches, and
 * `CanWireBePlacedAt` checks anchoring for a wire.
 */
using UnityEngine;

public class CItem_Machine : CItemCell
{
	public float m_customValue;

	internal CTile	m_tileAlternative;

	public CItem_Machine(CTile tile, CTile tileIcon, ushort hpMax, uint mainColor, Anchor anchor = Anchor.Solid) : base(tile, tileIcon, hpMax, mainColor, anchor)
	{
		m_categoryId = "CITEM_MACHINE";
		m_tileTextureName = "items_machines";
	}

	public override int GetElectriciyProducedByItem(int i, int j)
	{
		int 		elec = m_electricValue;

		// Custom data holds the state in bit 0 and the counter above it. A value of 5 decodes to
		// state 1, counter 2, and is written back as counter × 2 + state.
		int state = SWorld.Grid[i, j].GetCustomData()%2;
		int counter = SWorld.Grid[i, j].GetCustomData()>>1;

		// The sun generator gives nothing when the cell's minimum light is 128 or below.
		if (this == GItems.generatorSun && SWorld.Grid[i, j].m_light.Min <= 128)
		{
			elec = 0;
		}
		else if (this == GItems.elecWaterSensor && SWorld.Grid[i, j].m_water < 0.2f)
		{
			elec = 0;
		}
		else if (this == GItems.generatorWater)
		{
			// The power of the water falling through, kept by the water pass.
			elec = SWorld.Grid[i, j].GetCustomData();
		}
		else if (this == GItems.elecClock)
		{
			// The clock flips every third call, so a full on-off period is six calls. Counter 2
			// becomes 3, resets to 0 and flips the state.
			if (++counter == 3)
			{
				counter = 0;
				state = 1-state;
			}	
			SWorld.Grid[i, j].SetCustomData(counter*2+state);

			elec = state*255;
		}
		else if (this == GItems.elecToggle)
		{
			// Counter holds the previous input, so the state flips only on a rising edge from 0 to
			// 1, not while the input stays high.
			int input = SWorld.Grid[i-1, j-1].m_elecProd > 0? 1 : 0;

			if (counter == 0 && input == 1)
			{
				state = 1-state;
			}	

			counter = input;
			SWorld.Grid[i, j].SetCustomData(counter*2+state);

			elec = state*255;
		}
		else if (this == GItems.elecDelay)
		{
			int input = SWorld.Grid[i-1, j-1].m_elecProd > 0? 1 : 0;

			// The output takes the input's value only after they have differed for three calls;
			// until then the old state is kept.
			if (input != state)
			{
				if (++counter == 3)
				{
					counter = 0;
					state = input;
				}	
				SWorld.Grid[i, j].SetCustomData(counter*2+state);
			}

			elec = state*255;
		}

		else if (this == GItems.elecNOT)
		{
			elec = SWorld.Grid[i-1, j-1].m_elecProd > 0? 0 : 255;
		}
		else if (this == GItems.elecAND)
		{
			elec = SWorld.Grid[i-1, j-1].m_elecProd > 0 && SWorld.Grid[i-1, j].m_elecProd > 0? 255 : 0;
		}
		else if (this == GItems.elecOR)
		{
			elec = SWorld.Grid[i-1, j-1].m_elecProd > 0 || SWorld.Grid[i-1, j].m_elecProd > 0? 255 : 0;
		}
		else if (this == GItems.elecXOR)
		{
			elec = SWorld.Grid[i-1, j-1].m_elecProd > 0 ^ SWorld.Grid[i-1, j].m_elecProd > 0? 255 : 0;
		}

		return elec;
	}

	public override void Init()
	{
		base.Init();

		// Consumers (negative value) and both switches get the atlas tile just to the right of
		// their normal one as an alternate.
		if (m_electricValue < 0 || this == GItems.elecSwitch || this == GItems.elecSwitchPush)
		{
			m_tileAlternative = new CTile(m_tile.m_tileIndex.x+1, m_tile.m_tileIndex.y, 1, m_tile.m_tileSize.x, 128);
			m_tileAlternative.CreateSprite(m_tile.m_textureName);
		}
	}

	public override void ChangeFunction ( int2 pos )
	{
		if (this == GItems.teleport)
		{
			// The teleport channel cycles 0, 1, 2, 3, then back to 0.
			int teleport_id = SWorld.Grid[pos.x, pos.y].GetCustomData()%4;
			SWorld.Grid[pos.x, pos.y].SetCustomData( (teleport_id + 1) % 4);
		}

		base.ChangeFunction(pos);
	}

	public override void Activate(int2 pos)
	{
		base.Activate(pos);

		if (this == GItems.rocketTop)
		{
			// The end cinematic starts only if the rocket passes the integrity check; otherwise a
			// red message is shown for 1.5 s.
			bool completeRocket = SSingleton<SGame>.Inst.CheckRocketIntegrity(pos);
			if(!completeRocket)
			{
				SSingletonScreen<SScreenMessages>.Inst.AddMessage(SLoc.GetText("MESSAGE_ROCKET_UNFINISHED"), SScreenMessages.MessageType.Red, Vector2.up*300, 1.5f);
			}
			else
			{
				SSingleton<SGame>.Inst.LaunchEndCinematic();
			}
		}
		else if (this == GItems.elecSwitch)
		{
			// Toggle the switch state on click
			bool enabled = SWorld.Grid[pos.x, pos.y].HasFlag(CCell.Flag_CustomData0);
			SWorld.Grid[pos.x, pos.y].SetFlag(CCell.Flag_CustomData0, !enabled);
		}
		else if (this == GItems.elecSwitchPush)
		{
			// The push switch only sets the flag; nothing in this method clears it.
			SWorld.Grid[pos.x, pos.y].SetFlag(CCell.Flag_CustomData0, true);
		}
	}

	internal bool CanWireBePlacedAt(int2 p, int wireDir)
	{
		// A wire is allowed if its own cell is anchored. For direction 0 the right neighbour may
		// anchor it instead, and for direction 1 the top neighbour or a platform in the cell
		// itself.
		bool anchoredOnCell = SWorld.Grid[p.x, p.y].HasBgSurfaceOrBackwall() || SWorld.Grid[p.x, p.y].IsContentAnchorableByBig() == CItemCell.Anchorable.Everywhere;
		bool rightWire = wireDir == 0 && (SWorld.Grid[p.x+1, p.y].HasBgSurfaceOrBackwall() || SWorld.Grid[p.x+1, p.y].IsContentAnchorableByBig() == CItemCell.Anchorable.Everywhere);
		bool topWire = wireDir == 1 && (SWorld.Grid[p.x, p.y+1].HasBgSurfaceOrBackwall() || SWorld.Grid[p.x, p.y+1].IsContentAnchorableByBig() == CItemCell.Anchorable.Everywhere || SWorld.Grid[p.x, p.y].IsContentPlatform());

		return anchoredOnCell || rightWire || topWire;
	}
}
