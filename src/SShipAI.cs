/*
 * Picks which ship AI line to show and when, from a fixed table of sentences, each gated by a
 * condition delegate over game state. Each simulation tick, OnUpdateSimu finds the living drone,
 * decides whether speech may show, and scans the table in order. It shows the first passing
 * sentence not yet told, or, when the player presses use near the AI, cycles through the sentences
 * that still pass. Told ids live in GVars.m_aiSentencesTold, so they outlast Clean and are only
 * emptied by ResetAIMemory. OnInit must run before any sentence is shown, because it sets each
 * sentence's display duration.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class SShipAI : SSingleton<SShipAI>
{
	/// <summary>
	/// One table entry. Its id is both the localisation key and the value stored in the told list.
	/// </summary>
	private class CAISentence
	{
		public string m_strId;
		public float m_duration;
		bool m_onlyOnce;
		AiConditionFunction m_condition;
	
		public CAISentence(string strId, bool onlyOnce, AiConditionFunction condition) 
		{
			m_strId = strId;
			m_onlyOnce = onlyOnce;
			m_condition = condition;
		}
		/// <summary>
		/// A sentence qualifies only if its condition passes. When m_onlyOnce is set, it must also
		/// never have been told. Once-only sentences therefore drop out of the repeat cycle after
		/// their first showing, while the others stay eligible.
		/// </summary>
		internal bool TestCondition()
		{
			return (!m_onlyOnce || !SShipAI.IsTold(m_strId)) && m_condition();
		}
	}

	/// <summary>
	/// Order is priority. The scan in OnUpdateSimu takes the first untold passing entry, so the
	/// drone, boss and ending lines here win over the chapter lines below when several pass at
	/// once.
	/// </summary>
	CAISentence[] m_aiSentences = new CAISentence[]
	{
		new CAISentence("AI_2010_10", false, delegate()
		{
			// This line applies only after AI_2000 has been told, while the drone is neither in
			// the inventory nor out as a unit, and while the player is alive.
			return IsTold("AI_2000") && !IsDroneInInventory() && DroneUnit==null && G.m_player.IsAlive();
		} ),
		
		new CAISentence("AI_DRONE_LAUNCH_IT", false, delegate()
		{
			return IsDroneInInventory() && DroneUnit==null;
		} ),

		new CAISentence("AI_DRONE_T1", false, delegate()
		{
			// This passes for 5 seconds after the drone last entered. For example, an entry at 100
			// keeps it true until SimuTime reaches 105, and only while the active drone is the
			// basic model. T2 and T3 do the same for the other two models.
			return GVars.SimuTime<GVars.m_droneLastTimeEnters+5 && SShipAI.GetDroneItem()==GItems.drone; 
		} ),
		new CAISentence("AI_DRONE_T2", false, delegate()
		{
			return GVars.SimuTime<GVars.m_droneLastTimeEnters+5 && SShipAI.GetDroneItem()==GItems.droneCombat; 
		} ),		
		new CAISentence("AI_DRONE_T3", false, delegate()
		{
			return GVars.SimuTime<GVars.m_droneLastTimeEnters+5 && SShipAI.GetDroneItem()==GItems.droneWar; 
		} ),
		
		new CAISentence("AI_DRONE_BETTER_HERE", false, delegate()
		{
			return GVars.SimuTime<GVars.m_droneLastTimeDontEnter+5; 
		} ),		
		new CAISentence("AI_DRONE_BACK_IN_SHIP", false, delegate()
		{
			// A positive m_droneLastTimeEnters means the drone has entered at least once. With no
			// live drone unit, this passes.
			return GVars.m_droneLastTimeEnters>0 && DroneUnit==null; 
		} ),		

		new CAISentence("AI_DRONE_GOT_YOU", true, delegate()
		{
			// The combo count comes from OnMonsterKilledByDrone. This line fires once, the moment
			// a second kill lands within the combo window.
			return GVars.m_droneComboNb==2; 
		} ),
		new CAISentence("AI_DRONE_MONSTER_KILL", false, delegate()
		{
			return GVars.m_droneComboNb>=5; 
		} ),
		
		new CAISentence("AI_3010_9", false, delegate()
		{
			return IsTold("AI_3000") && !GVars.m_bossKilled_Madcrab; 
		} ),
		
		new CAISentence("AI_4010_2", false, delegate()
		{
			return IsTold("AI_4000") && !GVars.m_bossKilled_FireflyQueen; 
		} ),
		
		new CAISentence("AI_BOSS_DWELLER", false, delegate()
		{
			return IsTold("AI_4000") && !GVars.m_bossKilled_DwellerLord; 
		} ),
		
		new CAISentence("AI_BASALT", false, delegate()
		{
			return !GotItem(GItems.lava) && GVars.m_bossKilled_DwellerLord; 
		} ),
		
		new CAISentence("AI_OLD_BASALT", false, delegate()
		{
			// This passes while the player stands inside CUnitDefense.LavaExplosiveTriggerArea
			// without that item.
			return !GotItem(GItems.lavaOld) && CUnitDefense.LavaExplosiveTriggerArea.Contains(G.m_player.Pos); 
		} ),
		
		new CAISentence("AI_ORGANIC", false, delegate()
		{
			// The Rect covers x 0 to 725 and y 940 to 1030, from the (x, y, width, height)
			// constructor.
			return !GotItem(GItems.organicRock) && new Rect(0, 940,725, 90).Contains(G.m_player.Pos); 
		} ),
		
		new CAISentence("AI_Lightonium", false, delegate()
		{
			return GotItem(GItems.lightonium); 
		} ),
		
		
		new CAISentence("AI_VOLCANO", false, delegate()
		{
			return G.m_player.IsJetpackOn() && SWorld.Grid[G.m_player.PosCell.x,G.m_player.PosCell.y].GetBgSurface()==GSurfaces.bgLava; 
		} ),

		
		new CAISentence("AI_ARMOR", false, delegate()
		{
			return SItems.IsItemInBar(GItems.armorMk3);
		} ),

		new CAISentence("AI_END_1", true, delegate()
		{
			return GVars.m_cinematicRocketActivationTime>0; 
		} ),
		new CAISentence("AI_END_2", false, delegate()
		{
			return IsTold("AI_END_1"); 
		} ),
		new CAISentence("AI_END_3", false, delegate()
		{
			// This passes once at least 150 time units have gone since rocket activation. For
			// example, activation at 1000 makes it true from SimuTime 1150 on.
			return GVars.m_cinematicRocketActivationTime>0 && (GVars.SimuTime-GVars.m_cinematicRocketActivationTime)/150>=1 ; 
		} ),
		new CAISentence("AI_END_4", false, delegate()
		{
			return GVars.m_cinematicRocketLaunchTime>0 ; 
		} ),
		
		
		
	// Chap 0 - crater
		new CAISentence("AI_10", true, delegate()
		{
			// Always true, so this is the first untold line the chapter chain offers. Each
			// following once-only line waits for its predecessor. Since one new sentence is shown
			// per trigger, they play one per showing, in sequence.
			return true;
		} ),
		new CAISentence("AI_20", true, delegate()
		{
			return IsTold("AI_10");
		} ),
		new CAISentence("AI_30", true, delegate()
		{
			return IsTold("AI_20");
		} ),
		new CAISentence("AI_40", true, delegate()
		{
			return IsTold("AI_30");
		} ),
		new CAISentence("AI_50", true, delegate()
		{
			return IsTold("AI_40");
		} ),
		new CAISentence("AI_60", true, delegate()
		{
			return IsTold("AI_50");
		} ),
		new CAISentence("AI_70_1", false, delegate()
		{
			// The nine AI_70 lines share one condition. They are told one per showing in table
			// order, then only repeat through the use-key cycle, and all stop after the first
			// night survived.
			return IsTold("AI_60") && GVars.m_nbNightsSurvived==0; 
		} ),
		new CAISentence("AI_70_2", false, delegate()
		{
			return IsTold("AI_60") && GVars.m_nbNightsSurvived==0; 
		} ),
		new CAISentence("AI_70_3", false, delegate()
		{
			return IsTold("AI_60") && GVars.m_nbNightsSurvived==0; 
		} ),
		new CAISentence("AI_70_4", false, delegate()
		{
			return IsTold("AI_60") && GVars.m_nbNightsSurvived==0; 
		} ),
		new CAISentence("AI_70_5", false, delegate()
		{
			return IsTold("AI_60") && GVars.m_nbNightsSurvived==0; 
		} ),
		new CAISentence("AI_70_6", false, delegate()
		{
			return IsTold("AI_60") && GVars.m_nbNightsSurvived==0; 
		} ),
		new CAISentence("AI_70_7", false, delegate()
		{
			return IsTold("AI_60") && GVars.m_nbNightsSurvived==0; 
		} ),
		new CAISentence("AI_70_8", false, delegate()
		{
			return IsTold("AI_60") && GVars.m_nbNightsSurvived==0; 
		} ),
		new CAISentence("AI_70_9", false, delegate()
		{
			return IsTold("AI_60") && GVars.m_nbNightsSurvived==0; 
		} ),
		
// Chap 1 - stone tools Builder
		new CAISentence("AI_1000", true, delegate()
		{
			return GVars.m_nbNightsSurvived>=1; 
		} ),
		
		new CAISentence("AI_1010", true, delegate()
		{
			return IsTold("AI_1000"); 
		} ),
		
		new CAISentence("AI_1020", true, delegate()
		{
			return IsTold("AI_1010"); 
		} ),
		
		new CAISentence("AI_1030_1", false, delegate()
		{
			// These hint lines stay valid until the auto builder reaches level 2, which is also
			// what unlocks AI_2000.
			return IsTold("AI_1020") && GVars.m_autoBuilderLevelBuilt<2; 
		} ),
		new CAISentence("AI_1030_2", false, delegate()
		{
			return IsTold("AI_1020") && GVars.m_autoBuilderLevelBuilt<2; 
		} ),
		new CAISentence("AI_1030_3", false, delegate()
		{
			return IsTold("AI_1020") && GVars.m_autoBuilderLevelBuilt<2; 
		} ),
		new CAISentence("AI_1030_4", false, delegate()
		{
			return IsTold("AI_1020") && GVars.m_autoBuilderLevelBuilt<2; 
		} ),
		new CAISentence("AI_1030_5", false, delegate()
		{
			return IsTold("AI_1020") && GVars.m_autoBuilderLevelBuilt<2; 
		} ),
		new CAISentence("AI_1030_6", false, delegate()
		{
			return IsTold("AI_1020") && GVars.m_autoBuilderLevelBuilt<2; 
		} ),
		new CAISentence("AI_1030_7", false, delegate()
		{
			return IsTold("AI_1020") && GVars.m_autoBuilderLevelBuilt<2; 
		} ),

// Chap2 - Cobalt tools Armor
		new CAISentence("AI_2000", true, delegate()
		{
			return GVars.m_autoBuilderLevelBuilt>=2 ;
		} ),
		
		new CAISentence("AI_2010_1", false, delegate()
		{
			return IsTold("AI_2000") && GVars.m_autoBuilderLevelBuilt<3; 
		} ),		
		new CAISentence("AI_2010_2", false, delegate()
		{
			return IsTold("AI_2000") && GVars.m_autoBuilderLevelBuilt<3; 
		} ),
		new CAISentence("AI_2010_3", false, delegate()
		{
			return IsTold("AI_2000") && GVars.m_autoBuilderLevelBuilt<3 && !GotItem(GItems.fernRed); 
		} ),
		new CAISentence("AI_2010_4", false, delegate()
		{
			return IsTold("AI_2000") && GVars.m_autoBuilderLevelBuilt<3 && !GotItem(GItems.flashLight); 
		} ),
		new CAISentence("AI_2010_5", false, delegate()
		{
			return IsTold("AI_2000") && GVars.m_autoBuilderLevelBuilt<3; 
		} ),	
		new CAISentence("AI_2010_6", false, delegate()
		{
			return IsTold("AI_2000") && GVars.m_autoBuilderLevelBuilt<3; 
		} ),	
		new CAISentence("AI_2010_7", false, delegate()
		{
			return IsTold("AI_2000") && GVars.m_autoBuilderLevelBuilt<3; 
		} ),	
		new CAISentence("AI_2010_8", false, delegate()
		{
			return IsTold("AI_2000") && GVars.m_autoBuilderLevelBuilt<3; 
		} ),	
		new CAISentence("AI_2010_9", false, delegate()
		{
			return IsTold("AI_2000") && GVars.m_autoBuilderLevelBuilt<3; 
		} ),	
		new CAISentence("AI_2010_11", false, delegate()
		{
			return IsTold("AI_2000") && GVars.m_autoBuilderLevelBuilt<3; 
		} ),	
		new CAISentence("AI_2010_12", false, delegate()
		{
			return IsTold("AI_2000") && GVars.m_autoBuilderLevelBuilt<3; 
		} ),	
		new CAISentence("AI_2010_13", false, delegate()
		{
			return IsTold("AI_2000") && GVars.m_autoBuilderLevelBuilt<3; 
		} ),	
		new CAISentence("AI_2010_14", false, delegate()
		{
			return IsTold("AI_2000") && GVars.m_autoBuilderLevelBuilt<3; 
		} ),

// Chap3- Colder atmosphere Builder
		new CAISentence("AI_3000", true, delegate()
		{
			return GVars.m_autoBuilderLevelBuilt>=3; 
		} ),
		new CAISentence("AI_3010_1", false, delegate()
		{
			return IsTold("AI_3000") && GVars.m_autoBuilderLevelBuilt<4 && !GotItem(GItems.aluminium); 
		} ),
		new CAISentence("AI_3010_2", false, delegate()
		{
			return IsTold("AI_3000") && GVars.m_autoBuilderLevelBuilt<4; 
		} ),
		new CAISentence("AI_3010_3", false, delegate()
		{
			return IsTold("AI_3000") && GVars.m_autoBuilderLevelBuilt<4; 
		} ),
		new CAISentence("AI_3010_4", false, delegate()
		{
			return IsTold("AI_3000") && GVars.m_autoBuilderLevelBuilt<4 && !GotItem(GItems.flowerWhite); 
		} ),
		new CAISentence("AI_3010_5", false, delegate()
		{
			return IsTold("AI_3000") && GVars.m_autoBuilderLevelBuilt<4 && !GotItem(GItems.rockGaz); 
		} ),
		new CAISentence("AI_3010_6", false, delegate()
		{
			return IsTold("AI_3000") && GVars.m_autoBuilderLevelBuilt<4; 
		} ),
		new CAISentence("AI_3010_7", false, delegate()
		{
			return IsTold("AI_3000") && GVars.m_autoBuilderLevelBuilt<4; 
		} ),
		new CAISentence("AI_3010_8", false, delegate()
		{
			return IsTold("AI_3000") && GVars.m_autoBuilderLevelBuilt<4; 
		} ),
		new CAISentence("AI_3010_10", false, delegate()
		{
			return IsTold("AI_3000") && GVars.m_autoBuilderLevelBuilt<4; 
		} ),
		new CAISentence("AI_3010_11", false, delegate()
		{
			return IsTold("AI_3000") && GVars.m_autoBuilderLevelBuilt<4; 
		} ),

// chap4 - Soft atmosphere Builder
		new CAISentence("AI_4000", true, delegate()
		{
			return GVars.m_autoBuilderLevelBuilt>=4; 
		} ),
		new CAISentence("AI_4010_1", false, delegate()
		{
			return IsTold("AI_4000") && GVars.m_autoBuilderLevelBuilt<5; 
		} ),
		new CAISentence("AI_4010_3", false, delegate()
		{
			return IsTold("AI_4000") && GVars.m_autoBuilderLevelBuilt<5; 
		} ),

// Chap5
		new CAISentence("AI_5000", true, delegate()
		{
			return GVars.m_autoBuilderLevelBuilt>=5; 
		} ),
		new CAISentence("AI_5010_1", false, delegate()
		{
			return IsTold("AI_5000") && GVars.m_autoBuilderLevelBuilt<6; 
		} ),

// Chap6
		new CAISentence("AI_6000", false, delegate()
		{
			return GVars.m_autoBuilderLevelBuilt>=6; 
		} ),
		
		new CAISentence("AI_6001", false, delegate()
		{
			return GVars.m_autoBuilderLevelBuilt>=6; 
		} ),
	};
	
	/// <summary>
	/// The condition signature for table entries: no arguments, true when the sentence may be
	/// shown.
	/// </summary>
	delegate bool AiConditionFunction();

	/// <summary>
	/// m_lastSentence and m_lastSentenceTime pace automatic speech. A new line may only start 3
	/// seconds after the previous one's duration ends.
	/// </summary>
	CAISentence m_lastSentence;
	float m_lastSentenceTime = float.MinValue;
	/// <summary>
	/// Scratch list of table indices that passed on the current scan. It is rebuilt every scan and
	/// used for cycling.
	/// </summary>
	List<int> m_sentencesValid = new List<int>();
	
	CUnitDrone m_drone;
	float m_lastTimeKilled = float.MinValue;
	/// <summary>
	/// Returns the drone found on the latest OnUpdateSimu, or null if none was alive then.
	/// </summary>
	public static CUnitDrone DroneUnit
	{
		get { return Inst.m_drone; }
	}
	public static CItem_Device GetDroneItem()
	{
		return DroneUnit==null ? null : DroneUnit.UDesc.m_itemDrone;
	}
	/// <summary>
	/// The point the AI speaks from: the live drone's center, otherwise one unit above the rocket
	/// during rocket prep or launch, otherwise the ship position.
	/// </summary>
	public static Vector2 GetAiPos()
	{
		return DroneUnit!=null ? DroneUnit.PosCenter : (SGame.IsRocketPrepOrLaunch() ? GVars.m_cinematicRocketPos+Vector2.up*1 : (Vector2)GVars.m_shipPos);
	}

	public static bool IsDroneInInventory()
	{
		return SItems.IsInInventory(GItems.drone) || SItems.IsInInventory(GItems.droneCombat) || SItems.IsInInventory(GItems.droneWar);
	}
	
	internal static bool IsTold(string sentenceId)
	{
		return GVars.m_aiSentencesTold.Contains(sentenceId);
	}

	/// <summary>
	/// An item counts as held when SItems has a stack for it.
	/// </summary>
	internal static bool GotItem(CItem item)
	{
		return SItems.GetStack(item)!=null;
	}

	internal void ResetAIMemory()
	{
		GVars.m_aiSentencesTold.Clear();
	}
	
	// ---------------------------------------------------------------------
	protected override void OnInit()
	{
		ResetAIMemory();
		
		for (int i=0; i<m_aiSentences.Length; i++)
		{
			string str = SLoc.GetText( m_aiSentences[i].m_strId );
			if (str==null) 
			{
				Debug.LogError("Missing AI sentence in localisation texts: " + m_aiSentences[i].m_strId + "\n");
			}
			// Display time grows with the localised text length. For example, a 40-character line
			// shows for 1.5 + 40 × 0.05 = 3.5 seconds.
			m_aiSentences[i].m_duration = 1.5f+str.Length*0.05f;
		}		
	}

	/// <summary>
	/// Resets pacing and the cycle position only. The told list is left as is.
	/// </summary>
	internal void Clean()
	{
		m_lastSentenceTime = float.MinValue;
		m_sentencesCycleIndex = 0;
		m_lastSentence = null;
	}
	internal void OnMonsterKilledByDrone()
	{
		// A kill within 0.8 seconds of the previous one extends the combo and reports it to the
		// Steam stat; otherwise the combo restarts at 1. For example, kills at 10.0, 10.5 and 11.0
		// give 1, 2, 3, and a kill at 12.0 resets to 1. The initial float.MinValue makes the first
		// kill take the reset branch.
		if (GVars.SimuTime<m_lastTimeKilled+0.8f)
		{
			GVars.m_droneComboNb++;
			SDataSteam.SetStat("ach14_drone_nb_combo", GVars.m_droneComboNb, true);
		}
		else
		{
			GVars.m_droneComboNb = 1;
		}
		m_lastTimeKilled = GVars.SimuTime;
	}
	// ---------------------------------------------------------------------
	protected override void OnUpdateSimu()
	{
		if (G.m_debug && Input.GetKeyDown(KeyCode.P))
		{
			Debug.Log("SHIP AI DATA. m_nbNightsSurvived="+GVars.m_nbNightsSurvived+" m_autoBuilderLevelBuilt="+GVars.m_autoBuilderLevelBuilt+ " IsDroneInInventory()="+IsDroneInInventory()+" GetDroneItem()="+GetDroneItem());
			string str = "SHIP AI DATA. ";
			for (int i=0; i<GVars.m_aiSentencesTold.Count; i++) 
			{
				str += GVars.m_aiSentencesTold[i] + " ";
			}
			Debug.Log(str);
		}		
		// The use key counts as addressing the AI only when no activable item is set and the
		// activable position lies within 1 unit of the AI position. Distances are compared
		// squared.
		bool doDisplayActivable = SInputs.use.IsKeyDown() && SItems.ActivableItem==null && (SItems.ActivableItemPos-GetAiPos()).sqrMagnitude<1*1;
		bool doDisplayPickup    = SInputs.itemMode.IsKeyDown() && SItems.ActivableItem==null && (SItems.ActivableItemPos-GetAiPos()).sqrMagnitude<1*1;
		// Automatic speech needs daytime, the player within 9 units of the AI, and the previous
		// line's duration plus a 3-second gap to have passed.
		bool doDisplayAiSpeech = !SGame.IsNight() && (G.m_player.PosCenter-GetAiPos()).sqrMagnitude<9*9 && (m_lastSentence==null || GVars.SimuTime>m_lastSentenceTime+m_lastSentence.m_duration+3);
		
		
		// Drone
		m_drone = null;
		// The drone reference is rebuilt every tick. If several living drones exist, the last one
		// in G.m_units is kept, and none is kept in post-game.
		for (int i=0; i<G.m_units.Count; i++)
		{
			if (G.m_units[i] is CUnitDrone && G.m_units[i].IsAlive() && !GVars.m_postGame)
			{
				m_drone = G.m_units[i] as CUnitDrone;
			}
		}
		if (m_drone!=null)
		{
			// During rocket prep or launch, or when the pickup key is pressed near the AI, the
			// drone takes damage equal to its current hp.
			if (SGame.IsRocketPrepOrLaunch() || doDisplayPickup)
			{
				m_drone.Damage(m_drone.GetHp(), null, false);
			}
		}
		
		// Possibly display new sentence
		if ((doDisplayAiSpeech || doDisplayActivable) && GVars.m_cinematicIntroTime<0 && !GVars.m_postGame)
		{
			m_sentencesValid.Clear();
			int index = -1;
			// The scan stops at the first passing sentence not yet told and records it as told at
			// once. When that happens, m_sentencesValid holds only the entries up to that point.
			for (int j=0; j<m_aiSentences.Length; j++)
			{
				CAISentence cs = m_aiSentences[j];
				if ( cs.TestCondition() )
				{			
					m_sentencesValid.Add(j);
					if (!GVars.m_aiSentencesTold.Contains(cs.m_strId))
					{
						index = j;
						GVars.m_aiSentencesTold.Add(m_aiSentences[index].m_strId);
						break;
					}
				}
			}
			
			bool isNewSentence = index >= 0;
			// With nothing new to say, only an explicit use-key press replays a line, taken
			// round-robin from the valid list. For example, with 3 valid entries and a cycle index
			// of 4, it shows the entry at position 1 and the index becomes 5.
			if (!isNewSentence && m_sentencesValid.Count>0 && doDisplayActivable)
			{
				index = m_sentencesValid[ m_sentencesCycleIndex++ % m_sentencesValid.Count ];
			}

			if (index >= 0)
			{
				m_lastSentence = m_aiSentences[index];
				m_lastSentenceTime = GVars.SimuTime;
				Debug.Log("- Display AI Sentence id="+m_aiSentences[index].m_strId + " NbValid="+m_sentencesValid.Count + " newSentenceFound=" + isNewSentence + " sentencesCycleIndex="+m_sentencesCycleIndex);
				// The last argument is true when the line is a replay rather than a newly told
				// one.
				SScreenHudWorld.Inst.ShowShipMessage(m_aiSentences[index].m_strId, m_aiSentences[index].m_duration, !isNewSentence);
			}
		}
	}
	/// <summary>
	/// Grows by one per replay and is wrapped by modulo when used. Only Clean sets it back to 0.
	/// </summary>
	private int m_sentencesCycleIndex = 0;
}
