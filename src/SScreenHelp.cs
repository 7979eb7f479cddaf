/*
 * Shows a paged, paused help screen built from serialized page data, where each page has a title,
 * images and text boxes that can point with an arrow at a spot on the panel. OnInit loads each
 * image texture and builds one numbered button per page. OnActivate pauses the game and
 * regenerates every page's wrapped localized text, storing each box's measured height for later
 * drawing. OnUpdate handles page navigation and closing, and OnPostUpdate draws only the current
 * page relative to the panel center. m_wasQuitFromMiddle carries across activations so that
 * reopening resumes the page the player left.
 */
using System;
using UnityEngine;

//########################################################################################
public class SScreenHelp : SSingletonScreen<SScreenHelp>
//########################################################################################
{
	public const float HelpTextWidth = 500.0f;
	public const float TextSize = 25.0f;
	//------------------------------------------------------------------
	[Serializable]
	public class HelpImage
	//------------------------------------------------------------------
	{
		/// <summary>
		/// Offset from the panel center to the image's center, not to its corner.
		/// </summary>
		public Vector2	m_pos		= new Vector2( 100.0f, 100.0f );
		public string	m_txFilename;
		[NonSerialized]
		public CAssetTexture	m_texture;
	}
	//------------------------------------------------------------------
	[Serializable]
	public class HelpText
	//------------------------------------------------------------------
	{
		/// <summary>
		/// Offset from the panel center to the center of the text box.
		/// </summary>
		public Vector2	m_pos		= new Vector2( 100.0f, 100.0f );
		/// <summary>
		/// Offset from the panel center to the arrow tip; a value of exactly zero means no arrow is
		/// drawn, so the non-zero default draws one unless the data clears it.
		/// </summary>
		public Vector2	m_arrowPos	= new Vector2( 100.0f, 100.0f );
		public string	m_textId;
		[NonSerialized]
		public string	m_textGenerated;
		/// <summary>
		/// Wrapped text height written by OnActivate; OnPostUpdate sizes the tooltip box from it,
		/// so it is only valid after an activation.
		/// </summary>
		[NonSerialized]
		public float	m_height;
	}
	//------------------------------------------------------------------
	[Serializable]
	public class HelpPage
	//------------------------------------------------------------------
	{
		public string m_titleId;
		public HelpImage[]	m_images;
		public HelpText[]	m_texts;
	}
	//------------------------------------------------------------------
	public CGuiBitmap	m_bmpBack;
	public CGuiPanel	m_btPanel;
	public CGuiButton	m_btCredits;
	private CGuiButton[]	m_btPages;
	public CGuiButton	m_btPrev;
	public CGuiButton	m_btNext;
	public Sprite		m_spTooltip;
	public Sprite		m_spLine;
	public Sprite		m_spPoint;
	public HelpPage[]	m_pages;
	private int 		m_page;
	/// <summary>
	/// Set when the screen closes by any route other than Next on the last page, so the next
	/// OnActivate keeps m_page instead of resetting it to 0.
	/// </summary>
	private bool		m_wasQuitFromMiddle;
	//------------------------------------------------------------------
	protected override void OnInit()
	//------------------------------------------------------------------
	{
		base.OnInit();

		for ( int n = 0; n < m_pages.Length; n++ )
		{
			for ( int i = 0; i < m_pages[n].m_images.Length; i++ )
			{
				HelpImage img = m_pages[n].m_images[i];
				// Texture names are resolved under the "Help/" folder; m_txFilename holds only the
				// part after it.
				img.m_texture = SResources.GetTexture( "Help/"+img.m_txFilename );
			}
		}

		m_btPages = new CGuiButton[m_pages.Length];
		for ( int n = 0; n < m_btPages.Length; n++ )
		{
			// Buttons sit in a row below the panel center at x = 115 + 55n, so page 1 is at 115,
			// page 2 at 170 and page 3 at 225.
			m_btPages[n] = new CGuiButton( this, m_btPanel, EAnchor.Center, 145 + 55 * n-30, -500 ) { m_width = 60, m_height = 60 };
			m_btPages[n].SetText( (n+1).ToString(), true );
		}
	}

	//------------------------------------------------------------------
	protected override void OnActivate()
	//------------------------------------------------------------------
	{
		base.OnActivate();
		G.m_isPaused = true;
		SSingleton<SDataOptions>.Inst.HelpViewed = true;
		// Returning to page 0 happens only when the last close was Next on the final page.
		if ( !m_wasQuitFromMiddle )
			m_page = 0;
		m_wasQuitFromMiddle = false;

		for ( int n = 0; n < m_pages.Length; n++ )
		{
			for ( int i = 0; i < m_pages[n].m_texts.Length; i++ )
			{
				HelpText txt = m_pages[n].m_texts[i];
				// The arrow characters stand in for color markup during wrapping.
				string locTxt = SLoc.GetText( txt.m_textId, true, "↑", "↓" );
				// The localized text is wrapped on every activation, so m_textGenerated and
				// m_height follow the current language.
				txt.m_textGenerated = CMesh<CMeshText>.Get( this ).WordWrapGuiText( HelpTextWidth, out txt.m_height, locTxt, TextSize, EAnchor.Center, FontStyle.Normal, TextAlignment.Center );
				txt.m_textGenerated = txt.m_textGenerated.Replace( "↑", "<color=#9bdeed>" ).Replace( "↓", "</color>" ); //convert arrows so that only text size is added and not line size
			}
		}
	}

	//------------------------------------------------------------------
	protected override void OnDeactivate()
	//------------------------------------------------------------------
	{
		// The pause screen may have opened help, so the game stays paused if it is still active.
		if ( !SSingletonScreen<SScreenPause>.Inst.IsActive(true) )
			G.m_isPaused = false;
		base.OnDeactivate();
	}

	//------------------------------------------------------------------
	protected override void OnUpdate()
	//------------------------------------------------------------------
	{
		int pageMax = m_pages.Length;

		// Close on Next from the last page, on Escape, or on the help key while input is not
		// locked.
		if ( (m_btNext.IsClicked() && m_page == pageMax-1) || (SInputs.IsEscapePressedInScreen( this ) || !IsInputLocked() && SInputs.help.IsKeyDown()) )
		{
			// Evaluates false only for Next on the last page; Escape or the help key sets it, so
			// the current page is kept.
			m_wasQuitFromMiddle = !(m_btNext.IsClicked() && m_page == pageMax-1);
			Deactivate( true );
		}

		if ( m_btPrev.IsClicked() && m_page > 0 )
			m_page--;
		// This runs after the close check, and on the last page the bound stops Next from moving
		// past the final index.
		if ( m_btNext.IsClicked() && m_page < pageMax-1 )
			m_page++;
		for ( int n = 0; n < pageMax; n++ )
		{
			if ( m_btPages[n].IsClicked() )
				m_page = n;
			m_btPages[n].SetTextSize( n == m_page ? 40 : 30 );
			// The selected page button is drawn at 60 pixels with text size 40; all others are
			// drawn at 45 with text size 30.
			m_btPages[n].m_width = m_btPages[n].m_height = n == m_page ? 60 : 45;
		}

		m_btPrev.SetLocked( m_page == 0 );
		// On the last page the Next button reads as a close button, matching the close condition
		// above.
		m_btNext.SetText( SLoc.GetText( m_page != pageMax-1 ? "HELP_NEXT" : "HELP_CLOSE" ), true );

		if ( m_btCredits.IsClicked() )
			SSingletonScreen<SScreenCredits>.Inst.Activate( false );
	}

	//------------------------------------------------------------------
	protected override void OnPostUpdate()
	//------------------------------------------------------------------
	{
		base.OnPostUpdate();

		HelpPage page = m_pages[m_page];

		//draw help title
		m_btPanel.m_title = SLoc.GetText( page.m_titleId );

		//draw current page images
		for ( int i = 0; i < page.m_images.Length; i++ )
		{
			HelpImage img = page.m_images[i];
			Texture tx = img.m_texture.Texture;
			// Centers the texture on the panel and then shifts it by m_pos; for a 200×100 texture
			// with m_pos (100, 100), x = cx − 100 + 100 = cx.
			Vector2 imgPos = new Vector2( m_btPanel.GetCenter().x-tx.width/2f + img.m_pos.x, 
										  m_btPanel.GetCenter().y-tx.height/2 + img.m_pos.y );
			CMesh<CMeshQuad>.Get( this ).DrawGui( new Rect( imgPos.x, imgPos.y, tx.width, tx.height ), tx );
		}

		//draw current page texts
		for ( int i = 0; i < page.m_texts.Length; i++ )
		{
			HelpText txt = page.m_texts[i];
			// The box is HelpTextWidth wide plus 10 pixels of padding on each side (250 + 10
			// offset, 520 width) and m_height + 20 tall, centered on the panel center plus m_pos.
			Rect rect = new Rect( m_btPanel.GetCenter().x+txt.m_pos.x-250-10, m_btPanel.GetCenter().y+txt.m_pos.y-txt.m_height*0.5f-10, 520, txt.m_height+20 );
			if ( txt.m_arrowPos != Vector2.zero )
			{
				Vector2 arrow = new Vector2( m_btPanel.GetCenter().x+txt.m_arrowPos.x, 
											 m_btPanel.GetCenter().y+txt.m_arrowPos.y );
				// The line sprite is stretched to the distance from the box center to the arrow
				// tip and keeps the sprite's own thickness.
				Vector2 size = new Vector2( (arrow-rect.center).magnitude, m_spLine.textureRect.height );
				// The rotation follows the vector from the box center to the tip; (100, 0) gives 0
				// degrees and (0, 100) gives 90 degrees.
				float angle = Mathf.Atan2( (arrow-rect.center).y, (arrow-rect.center).x )*Mathf.Rad2Deg;
				CMesh<CMeshSprite>.Get( this ).DrawGui(	new Rect( rect.center.x - 0.5f*size.x, rect.center.y - 0.5f*size.y, size.x, size.y ), m_spLine, GColors.Get(GColors.Enum.Blue), angle );
				CMesh<CMeshSprite>.Get( this ).DrawGui(	new Rect( arrow.x - 0.5f*m_spPoint.textureRect.width, arrow.y - 0.5f*m_spPoint.textureRect.height, m_spPoint.textureRect.width, m_spPoint.textureRect.height ), m_spPoint, GColors.Get(GColors.Enum.Blue) );
			}
			// The box background and the text are drawn after the line and the point.
			CMeshSprite.DrawGuiSpliced( this, false, rect, m_spTooltip, GColors.Get(GColors.Enum.Blue) );
			CMesh<CMeshText>.Get( this ).DrawGui( txt.m_textGenerated, rect.center, TextSize, EAnchor.Center, GColors.Get(GColors.Enum.Blue), FontStyle.Normal, TextAlignment.Center );
		}
	}
}
