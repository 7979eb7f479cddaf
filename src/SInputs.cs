/*
 * Holds the game's keyboard and mouse bindings as static KeyBinding objects. Each binding adds
 * itself to the shared m_inputs list when it is constructed, unless it is hidden from options.
 * Gameplay code asks a binding whether either of its two keys is held, pressed or released, and UI
 * text swaps a binding's tag for its key name. SaveInputs, LoadInputs and SetDefaultInputs walk
 * m_inputs to store, restore or reset every registered binding. OnInit chooses between loading
 * saved keys, first-run defaults and AZERTY defaults.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SInputs: SSingleton<SInputs>
{		
	/// <summary>
	/// Gives each action two key slots; slot 1 is KeyCode.None when only one key is given.
	/// m_defaultValues keeps the constructor keys so SetDefaultInputs can restore them.
	/// </summary>
	public class KeyBinding
	{
		public string m_name;

		private string m_localizationFileTag;

		public bool m_hideInOptions;

		public KeyCode[] m_keyCodes = new KeyCode[2];

		public KeyCode[] m_defaultValues = new KeyCode[2];

		internal KeyBinding(string name, KeyCode defaultKey0, KeyCode defaultKey1 = KeyCode.None, bool hideFromOptions = false)
		{
			if (!hideFromOptions)
			{
				// Registration happens here, so m_inputs must exist before any binding is built.
				// It does, because static initializers run in declaration order and m_inputs is
				// declared before every binding.
				SInputs.m_inputs.Add(this);
			}
			m_name = name;
			m_keyCodes[0] = (m_defaultValues[0] = defaultKey0);
			m_keyCodes[1] = (m_defaultValues[1] = defaultKey1);
			// For the name "Fire" the tag is "{Input_Fire}", the placeholder ReplaceKeyShortcut
			// looks for.
			m_localizationFileTag = "{Input_" + m_name + "}";
		}

		public bool IsKey()
		{
			// True if either slot is held; IsKeyDown and IsKeyUp below likewise OR the two slots
			// for the press and release frames.
			return Input.GetKey(m_keyCodes[0]) || Input.GetKey(m_keyCodes[1]);
		}

		public bool IsKeyDown()
		{
			return Input.GetKeyDown(m_keyCodes[0]) || Input.GetKeyDown(m_keyCodes[1]);
		}

		public bool IsKeyUp()
		{
			return Input.GetKeyUp(m_keyCodes[0]) || Input.GetKeyUp(m_keyCodes[1]);
		}

		internal void ReplaceKeyShortcut(string textStatic, StringFast stringDynamic)
		{
			// The tag is searched in textStatic but replaced in stringDynamic, so the caller
			// passes the source text and its working copy. Only slot 0 is named: "Use" bound to E
			// gives "[E]", while Mouse0 and Mouse1 get localized names instead of enum text.
			if (textStatic.IndexOf(m_localizationFileTag) >= 0)
			{
				string text = m_keyCodes[0].ToString();
				if (m_keyCodes[0] == KeyCode.Mouse0)
				{
					text = SLoc.GetText("INPUT_LEFT_CLICK");
				}
				else if (m_keyCodes[0] == KeyCode.Mouse1)
				{
					text = SLoc.GetText("INPUT_RIGHT_CLICK");
				}
				stringDynamic.Replace(m_localizationFileTag, "[" + text + "]");
			}
		}
	}

	/// <summary>
	/// Holds every binding not hidden from options; the save, load and reset loops cover only
	/// these.
	/// </summary>
	public static List<SInputs.KeyBinding> m_inputs = new List<SInputs.KeyBinding>();

	/// <summary>
	/// A French system language swaps the A and Q defaults between left and heal, and makes Z
	/// instead of W the second key for up.
	/// </summary>
	public static SInputs.KeyBinding left = new SInputs.KeyBinding("Left", (Application.systemLanguage != SystemLanguage.French) ? KeyCode.A : KeyCode.Q, KeyCode.None, false);

	public static SInputs.KeyBinding right = new SInputs.KeyBinding("Right", KeyCode.D, KeyCode.None, false);

	public static SInputs.KeyBinding up = new SInputs.KeyBinding("Up", KeyCode.Space, (Application.systemLanguage != SystemLanguage.French) ? KeyCode.W : KeyCode.Z, false);

	public static SInputs.KeyBinding down = new SInputs.KeyBinding("Down", KeyCode.S, KeyCode.None, false);

	public static SInputs.KeyBinding fire = new SInputs.KeyBinding("Fire", KeyCode.Mouse0, KeyCode.None, false);

	public static SInputs.KeyBinding use = new SInputs.KeyBinding("Use", KeyCode.E, KeyCode.None, false);

	public static SInputs.KeyBinding itemMode = new SInputs.KeyBinding("Mode", KeyCode.R, KeyCode.None, false);

	public static SInputs.KeyBinding miniaturizor = new SInputs.KeyBinding("Miniaturizor", KeyCode.Mouse1, KeyCode.None, false);

	public static SInputs.KeyBinding inventory = new SInputs.KeyBinding("Inventory", KeyCode.F2, KeyCode.I, false);

	public static SInputs.KeyBinding heal = new SInputs.KeyBinding("Heal", (Application.systemLanguage != SystemLanguage.French) ? KeyCode.Q : KeyCode.A, KeyCode.None, false);

	public static SInputs.KeyBinding lastSelection = new SInputs.KeyBinding("LastSelection", KeyCode.X, KeyCode.None, false);

	public static SInputs.KeyBinding item1 = new SInputs.KeyBinding("Item1", KeyCode.Alpha1, KeyCode.None, false);

	public static SInputs.KeyBinding item2 = new SInputs.KeyBinding("Item2", KeyCode.Alpha2, KeyCode.None, false);

	public static SInputs.KeyBinding item3 = new SInputs.KeyBinding("Item3", KeyCode.Alpha3, KeyCode.None, false);

	public static SInputs.KeyBinding item4 = new SInputs.KeyBinding("Item4", KeyCode.Alpha4, KeyCode.None, false);

	public static SInputs.KeyBinding item5 = new SInputs.KeyBinding("Item5", KeyCode.Alpha5, KeyCode.None, false);

	public static SInputs.KeyBinding item6 = new SInputs.KeyBinding("Item6", KeyCode.Alpha6, KeyCode.None, false);

	public static SInputs.KeyBinding item7 = new SInputs.KeyBinding("Item7", KeyCode.Alpha7, KeyCode.None, false);

	public static SInputs.KeyBinding item8 = new SInputs.KeyBinding("Item8", KeyCode.Alpha8, KeyCode.None, false);

	public static SInputs.KeyBinding item9 = new SInputs.KeyBinding("Item9", KeyCode.Alpha9, KeyCode.None, false);

	public static SInputs.KeyBinding item0 = new SInputs.KeyBinding("Item0", KeyCode.Alpha0, KeyCode.None, false);

	/// <summary>
	/// Shares LeftShift with shift below, so one press satisfies both bindings.
	/// </summary>
	public static SInputs.KeyBinding itemsRight = new SInputs.KeyBinding("ItemsRight", KeyCode.LeftShift, KeyCode.None, false);

	public static SInputs.KeyBinding qsave = new SInputs.KeyBinding("QuickSave", KeyCode.F5, KeyCode.None, false);

	public static SInputs.KeyBinding qload = new SInputs.KeyBinding("QuickLoad", KeyCode.F8, KeyCode.None, false);

	public static SInputs.KeyBinding help = new SInputs.KeyBinding("Help", KeyCode.F1, KeyCode.None, false);

	public static SInputs.KeyBinding hideUI = new SInputs.KeyBinding("HideUI", KeyCode.F11, KeyCode.None, false);

	public static SInputs.KeyBinding shift = new SInputs.KeyBinding("Shift", KeyCode.LeftShift, KeyCode.RightShift, false);

	public static SInputs.KeyBinding zoom = new SInputs.KeyBinding("Zoom", KeyCode.F3, KeyCode.None, false);

	public static SInputs.KeyBinding enter = new SInputs.KeyBinding("Enter", KeyCode.Return, KeyCode.None, false);

	public static SInputs.KeyBinding escape = new SInputs.KeyBinding("Escape", KeyCode.Escape, KeyCode.None, false);

	public static bool IsEscapePressedInScreen(SScreen screen)
	{
		// Escape counts only while the screen accepts input and no cinematic has turned off UI and
		// saving.
		return SInputs.escape.IsKeyDown() && !screen.IsInputLocked() && !SGame.CinematicNoUINorSave;
	}

	internal static void SaveInputs()
	{
		for (int i = 0; i < SInputs.m_inputs.Count; i++)
		{
			for (int j = 0; j < SInputs.m_inputs[i].m_keyCodes.Length; j++)
			{
				// Runs once per key slot of each registered binding, passing the whole binding to
				// SDataOptions each time.
				SDataOptions.SaveKeyBinding(SInputs.m_inputs[i]);
			}
		}
	}

	internal static void LoadInputs()
	{
		for (int i = 0; i < SInputs.m_inputs.Count; i++)
		{
			for (int j = 0; j < SInputs.m_inputs[i].m_keyCodes.Length; j++)
			{
				SDataOptions.LoadKeyBinding(SInputs.m_inputs[i]);
			}
		}
	}

	internal static void SetDefaultInputs()
	{
		for (int i = 0; i < SInputs.m_inputs.Count; i++)
		{
			for (int j = 0; j < SInputs.m_inputs[i].m_keyCodes.Length; j++)
			{
				// Restores the constructor defaults, which already reflect the system language at
				// startup.
				SInputs.m_inputs[i].m_keyCodes[j] = SInputs.m_inputs[i].m_defaultValues[j];
			}
		}
	}

	protected override void OnInit()
	{
		bool forceAzerty = false;
		// An old Azerty preference takes priority: 1 forces the AZERTY keys and 0 does not.
		if (PlayerPrefs.GetInt("Azerty", -1) >= 0)
		{
			forceAzerty = (PlayerPrefs.GetInt("Azerty", -1) == 1);
			Debug.Log("- Found deprecated Azerty preference. Force to azerty defaults =" + forceAzerty);
			// -2 fails the >= 0 test above, so the old preference is acted on only once.
			PlayerPrefs.SetInt("Azerty", -2);
		}
		else if (PlayerPrefs.GetInt("Input_Down_0", -1) == -1)
		{
			// A missing Input_Down_0 entry (the -1 default) is taken to mean no bindings are saved
			// yet, and LoadInputs is skipped.
			forceAzerty = (Application.systemLanguage == SystemLanguage.French);
			Debug.Log("- Keys prefs not yet registered. Force to azerty defaults =" + forceAzerty);
		}
		else
		{
			SInputs.LoadInputs();
		}
		// When no saved bindings are loaded and forceAzerty is false, the keys are left at their
		// construction defaults. These already follow the system language; forceAzerty sets the AZERTY
		// keys whatever that language is.
		if (forceAzerty)
		{
			// Reset first so every other binding is at its default, then only the three
			// layout-dependent keys get their AZERTY values.
			SInputs.SetDefaultInputs();
			SInputs.left.m_keyCodes[0] = KeyCode.Q;
			SInputs.up.m_keyCodes[1] = KeyCode.Z;
			SInputs.heal.m_keyCodes[0] = KeyCode.A;
			// Saved, so that later starts load these keys instead of choosing again.
			SInputs.SaveInputs();
		}
	}
}
