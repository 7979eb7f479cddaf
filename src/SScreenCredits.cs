using UnityEngine;

public class SScreenCredits : SSingletonScreen<SScreenCredits>
{
	public CGuiBitmap	m_bmpBack;
	public CGuiBitmap	m_bmpGG;
	public CGuiText		m_txtCredits;
	public float		m_timeStart;

	//---------------------------------------------------------------------------------------------------------------
	protected override void OnActivate()
	{
        base.OnActivate();

        // The scroll uses real time, so it keeps moving while game time is paused.
        m_timeStart = G.m_timeReal;
		SSingletonMono<SAudio>.Inst.SetMusicType(SAudio.Type.Day);

		// {1} and {2} are replaced with the opening and closing rich-text color tags before the
		// text is set.
		m_txtCredits.m_str.Set(
@"
{1}CREDITS{2}
 



	

{1}Concept, programming, art direction, and a lot of other stuff:  {2}
Alex ""Pixel"" Morand

{1}Arts: {2}
Lin Orvo



{1}VERY SPECIAL THANKS:{2}

{1}For his two beautiful illustrations:{2}
Marc Delvaux

{1}For his great main theme music:{2}
Paul Renard

{1}For their nice musics you can find on AudioJungle:{2}
tunesmith42
nightwaves
soundcrafter

{1}For her help on the english texts, wiki, and forum:{2}
Jordan ""Quill"" Hale 
Peter ""rock77"" Lund
Robert ""SeaFox"" Clark

{1}For their help on the localized texts:{2}
王小明
Rafael ""Martelo"" Costa
Stefan ""Kobold"" Weber
fiore204
Andrés ""Vexil"" Ruiz Moreno
TerraNova7
Sam QTone 
Eero ""teapot"" Laine
hoshimiko
Daan Bakker
Bruno ""Zeta"" Lima
Wordsmyth

{1}For being so wonderful and make me happy every day:{2}
My wife Lina and my little daughter Elsa, my two princesses :-)




{1}AND MANY THANKS TO:{2}

Tom ""Rook"" B.
Hugo ""Moss"" Vernier
Louis ""Lulu"" Marchand
Yann ""yanno"" Perrin
Cédric ""cedz"" Fabre
Olivier P.
Laura P.
Victor ""Birdy"" Roche
Nina K.
Bastien R.
Quentin
Emma T.
Lucas D-S.
Owen ""RedSkyFalcon"" Harlow



{1}And finally, all my thanks to all the players who enjoyed Dig or Die and what I tried to do with this game.

And sorry for all the rain ;-){2}
".Replace("{1}", "<color=#e6e6e6>").Replace("{2}", "</color>"));
	}

	//---------------------------------------------------------------------------------------------------------------
	protected override void OnUpdate()
	{
		//scroll
		m_txtCredits.m_y = (int)(100 * (G.m_timeReal - m_timeStart) - .5f * G.m_screenGuiSize.y);
		m_bmpGG.m_y = m_txtCredits.m_y - 250;

		//back to menu
		if (m_txtCredits.m_y > 2500 + .5f * G.m_screenGuiSize.y && IsActive())
			Deactivate();
		if (SInputs.IsEscapePressedInScreen(this))
			Deactivate();
	}
}
