/*
 * Runs the title screen: it sets up the link buttons' icons, shows the build version and starts
 * menu music on activation, and each frame routes button clicks and hotkeys to other screens. New
 * game, load, help, options, credits-style links and quit are handled by polling the buttons in
 * OnUpdate.
 */
using UnityEngine;

//########################################################################################
public class SScreenHome : SSingletonScreen<SScreenHome>
//########################################################################################
{
	public CGuiBitmap	m_bmpBack;
	public CGuiPanel	m_btPanel;
	public CGuiBitmap	m_bmpLogo;
	public CGuiText		m_txtVersion;
	public CGuiButton	m_btNew;
	public CGuiButton	m_btLoad;
	public CGuiButton	m_btHelp;
	public CGuiButton	m_btOptions;
	public CGuiButton	m_btQuit;

	public CGuiPanel	m_panelInfos;
	public CGuiButton	m_txtInfosLink1;
	public CGuiButton	m_txtInfosLink2;
	public CGuiButton	m_txtInfosLink3;
	public CGuiButton	m_txtInfosLink4;
	public Sprite[]		m_spBts;

	//------------------------------------------------------------------
	protected override void OnInit()
	//------------------------------------------------------------------
	{
		// Each link button gets an icon taken from m_spBts by index, so m_spBts needs at least
		// four sprites in this order.
		CGuiButton[] bts = new CGuiButton[] { m_txtInfosLink1, m_txtInfosLink2, m_txtInfosLink3, m_txtInfosLink4 };
		for ( int i = 0; i < bts.Length; i++ )
		{
			bts[i].m_isCentered = false;
			// The text is left-aligned and pushed 150 pixels right, leaving room for the icon
			// placed 100 pixels in from the button's left middle.
			bts[i].SetTextOffset( int2.right*150 );
			CGuiBitmap bmpIcon = new CGuiBitmap( this, bts[i], EAnchor.MiddleLeft, 100, 0 );
			bmpIcon.m_sprite = m_spBts[i];
		}
	}

	//------------------------------------------------------------------
	protected override void OnActivate()
	//------------------------------------------------------------------
	{
		string version = string.Format( "{0} (build {1})", 0.25f, G.m_versionBuild );
		m_txtVersion.m_str.Set( SLoc.GetText("HOME_VERSION", false, version) );
		
		// Menu music is set before base.OnActivate runs.
		SSingletonMono<SAudio>.Inst.SetMusicType( SAudio.Type.Menu );
		base.OnActivate();
	}

	//------------------------------------------------------------------
	protected override void OnUpdate()
	//------------------------------------------------------------------
	{
		if ( m_btNew.IsClicked() )
			SSingletonScreen<SScreenChooseDifficulty>.Inst.Activate( false );
		// The save folder is scanned every frame, so the Load button unlocks as soon as a "*.save"
		// file exists.
		bool noSaveFiles = SSingleton<SDataSave>.Inst.GetFilesByDate( "*.save" ).Length == 0;
		m_btLoad.SetLocked( noSaveFiles );
		if ( m_btLoad.IsClicked() )
			SSingletonScreen<SScreenSave>.Inst.Open( false );
		// The quick-load key follows the same rule as the Load button and does nothing when there
		// are no saves.
		if ( !noSaveFiles && SInputs.qload.IsKeyDown() && !IsInputLocked() )
			SSingleton<SGame>.Inst.LoadGame();
		if ( m_btHelp.IsClicked() || (SInputs.help.IsKeyDown() && !IsInputLocked()) )
			SSingletonScreen<SScreenHelp>.Inst.Activate( false );
		if ( m_btOptions.IsClicked() )
			SSingletonScreen<SScreenOptions>.Inst.Activate( false );
		if ( m_btQuit.IsClicked() )
		{
			//Fire when closing, because reaching end of Update too late because Unity Editor wait a couple secs before closing
			Screen.SetResolution( 624, 384, false );
			Application.Quit();
		}

		// Each link button opens a fixed external page in the system browser.
		if ( m_txtInfosLink1.IsClicked() )
			Application.OpenURL( "http://digordie.gamepedia.com" );
		if ( m_txtInfosLink2.IsClicked() )
			Application.OpenURL( "http://steamcommunity.com/app/STEAM_APP_ID/discussions" );
		if ( m_txtInfosLink3.IsClicked() )
			Application.OpenURL( "https://twitter.com/ExampleStudio" );
		if ( m_txtInfosLink4.IsClicked() )
			Application.OpenURL( "https://www.facebook.com/examplestudio" );
	}
}
