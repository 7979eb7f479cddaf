/*
 * Provides an assertion exception whose stack trace hides the assert helper's own frames, and a
 * three-byte RGB color type. Color24 converts to and from Unity colors, compares channel by
 * channel and supports scaling, adding and raising each channel to a maximum.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Console = System.Console;

using Debug = UnityEngine.Debug;
using MoonSharp.Interpreter;

namespace SpaceCraft
{
	internal class CAssertException : Exception
	{
		public CAssertException ()
		{
		}
		
		public CAssertException (string message)
			: base (message)
		{
		}
		
		public CAssertException (string message, Exception innerException)
			: base (message, innerException)
		{
		}
		
		/// <summary>
		/// Cuts up to two frames from the text, each starting at "at SMisc.Assert" and running
		/// through the next newline, so the trace begins at the caller; a match on the last line
		/// with no newline after it is left in place.
		/// </summary>
		public override string StackTrace {
			get {
				string stacktrace = base.StackTrace;
				for (int i = 0; i < 2; ++i) {
					int index = stacktrace.IndexOf ("at SMisc.Assert");
 					if ( index < 0)
						break;
					int endChar = stacktrace.IndexOf ('\n', index + 1);
					if (endChar > 0)
						stacktrace = stacktrace.Remove (index, endChar - index + 1);				
				}				
 				return stacktrace;		
			}
		}
	}
}

namespace SpaceCraft {
[Serializable]
public struct Color24 {
	public byte r;
	public byte g;
	public byte b;

	public Color24 (byte _r, byte _g, byte _b) {
		r = _r;
		g = _g;
		b = _b;
	}
	public Color24 (Color c) {
		// Multiplying by 256 and then clamping to 255 maps 0.5 to 128 and 1.0 to 255, and it
		// clamps any value outside 0 to 1.
		r = (byte)Mathf.Clamp (c.r * 256.0f, 0.0f, 255.0f);
		g = (byte)Mathf.Clamp (c.g * 256.0f, 0.0f, 255.0f);
		b = (byte)Mathf.Clamp (c.b * 256.0f, 0.0f, 255.0f);
	}
	public Color24 (uint mainColor) {
		var col = new Color24(SMisc.GetColor(mainColor));
		r = col.r;
		g = col.g;
		b = col.b;
	}

	static public Color24 WhiteBright = new Color24(255, 255, 255);

	public override string ToString() {
		return "(" + r + ":" + g + ":" + b + ")";
	}

	public Color ToColor () {
		// Dividing by 256 makes 255 about 0.996, not 1.0, which matches the constructor's scaling
		// on a round trip; alpha is always 1.
		return new Color(r / 256.0f, g / 256.0f, b / 256.0f, 1.0f);
	}

	public Color32 ToColor32 () {
		return new Color32(r, g, b, 255);
	}

	public override bool Equals(object other)     {
		return other is Color24 && ((this == (Color24)other));
	}

	public override int GetHashCode()     {
		// Combines the three channels with a multiplier of 23, so colors that are equal under ==
		// get the same hash.
		return (((r.GetHashCode() * 23) + g.GetHashCode()) * 23) + b.GetHashCode();
	}
	
	/// <summary>
	/// Raises each channel separately to the larger of the two values.
	/// </summary>
	public void IncreaseTo(Color24 c) {
		r = Math.Max(r, c.r);
		g = Math.Max(g, c.g);
		b = Math.Max(b, c.b);
	}

	public int Min {
		get {
			return Math.Min(r, Math.Min(g, b));
		}
	}

	public bool IsZero() {
		return r == 0 && g == 0 && b == 0;
	}

	
	public static Color24 operator *(Color24 c, float mult) {
		// The fraction is dropped, for example 3 * 0.5 = 1.5 gives 1.
		return new Color24 ((byte)(c.r * mult), (byte)(c.g * mult), (byte)(c.b * mult));
	}
	// add color
	public static Color24 operator +(Color24 a, Color24 b) {
		// In the default unchecked context the sum wraps, for example 200 + 100 gives 44 instead
		// of staying at 255.
		return new Color24 ((byte)(a.r + b.r), (byte)(a.g + b.g), (byte)(a.b + b.b));
	}
	// equals
	public static bool operator ==(Color24 a, Color24 b) {
		return (a.r == b.r && a.g == b.g && a.b == b.b);
	}
	
	// not equals
	public static bool operator !=(Color24 a, Color24 b) {
		return (a.r != b.r || a.g != b.g || a.b != b.b);
	}
}
}
