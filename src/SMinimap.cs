/*
 * Builds the minimap from the world grid: a texture with one pixel per cell, colored by GetColor,
 * rendered into a render texture by a dedicated minimap camera. ReloadMinimapWorld fills the whole
 * texture and has to run before OnUpdate uses it. On each update with a Minimapper in the bar,
 * cells in the world camera's view are marked as mapped and repainted. The texture, camera frame
 * and player marker are then drawn as meshes at x offset -10, at 100 cells per unit, where the
 * minimap camera looks.
 */
using UnityEngine;

public class SMinimap : SSingleton<SMinimap>
{
    static Color32 ColorNothing = SMisc.GetColor(0xf4e3d2);
    public static readonly int2 MinimapView_GuiSize = new int2(400, 250);
    /// <summary>
    /// In cells: the camera's orthographic size of 0.5 gives a view 1 unit tall, which at 100 cells
    /// per unit shows 100 cells.
    /// </summary>
    public const int MinimapView_WorldHeight = 100;

    Texture2D m_txMinimapWorld;

    Color32[] m_minimapViewColors;


    RenderTexture m_renderTexture;
    Camera m_camera;


    public Texture2D MinimapWorldTx { get { return m_txMinimapWorld; } }
    public RenderTexture MinimapRenderTx { get { return m_renderTexture; } }

    protected override void OnInit()
    {
        // Placeholder; its 2x2 size never matches the computed size, so the first update replaces
        // it.
        m_renderTexture = new RenderTexture(2, 2, 3);
        m_camera = GameObject.Find("_CameraMinimap").GetComponent<Camera>();
    }

    internal void ReloadMinimapWorld()
    {
        m_txMinimapWorld = new Texture2D(SWorld.Gs.x, SWorld.Gs.y, TextureFormat.ARGB32, false);

        for (int j = 0; j < G.m_gs.y; ++j)
        {
            for (int i = 0; i < G.m_gs.x; ++i)
            {
                m_txMinimapWorld.SetPixel(i, j, GetColor(i, j));
            }
        }

        m_txMinimapWorld.Apply();
    }

    protected override void OnUpdate()
    {
        if (SItems.GetBestOfGroupInBar("Minimapper", false, false, true) != null)
        {
            // Refresh minimal texture
            {
                int2 pmin = new int2(Mathf.Max(0, Mathf.FloorToInt(G.m_camMin.x)), Mathf.Max(0, Mathf.FloorToInt(G.m_camMin.y)));
                int2 pmax = new int2(Mathf.Min(G.m_gs.x, Mathf.FloorToInt(G.m_camMax.x) + 1), Mathf.Min(G.m_gs.y, Mathf.FloorToInt(G.m_camMax.y) + 1));
                int2 size = new int2(pmax.x - pmin.x, pmax.y - pmin.y);
                // The array is reallocated only when the cell count changes. A different shape
                // with the same count reuses it, and SetPixels32 receives the explicit size.
                if (m_minimapViewColors == null || size.x * size.y != m_minimapViewColors.Length)
                    m_minimapViewColors = new Color32[size.x * size.y];

                for (int j = pmin.y; j < pmax.y; ++j)
                {
                    for (int i = pmin.x; i < pmax.x; ++i)
                    {
                        // A cell lit above 15, or one without a background surface, becomes
                        // mapped. The flag is only set here, never cleared.
                        if (SWorld.Grid[i, j].Light > 15 || SWorld.Grid[i, j].HasBgSurface() == false)
                            SWorld.Grid[i, j].SetFlag(CCell.Flag_IsMapped, true);
                        // Row-major index relative to the lower-left corner of the view rectangle.
                        m_minimapViewColors[(i - pmin.x) + (j - pmin.y) * size.x] = GetColor(i, j);
                    }
                }
                m_txMinimapWorld.SetPixels32(pmin.x, pmin.y, size.x, size.y, m_minimapViewColors);
            }

            m_txMinimapWorld.Apply();

            // Update render texture
            {
                Vector2 pos = G.m_cameraWorld.transform.position;
                Vector2 camSize = new Vector2(G.m_cameraWorld.orthographicSize * G.m_cameraWorld.aspect, G.m_cameraWorld.orthographicSize);

                // Whole
                CMesh<CMeshQuad>.GetMeshMinimap().Draw(new Vector3(-10, 0), new Vector2(G.m_gs.x / 100f, G.m_gs.y / 100f), m_txMinimapWorld);

                // Cam
                CMesh<CMeshSprite>.GetMeshMinimap().Draw(new Vector3(-10 + (-G.m_gs.x / 2f + pos.x) / 100f, (-G.m_gs.y / 2f + pos.y) / 100f), new Vector2(camSize.x * 2 / 100f, camSize.y * 2 / 100f), G.m_main.m_spriteMinimapCam, GColors.Get(GColors.Enum.Blue));

                // Player
                CMesh<CMeshSprite>.GetMeshMinimap().Draw(new Vector3(-10 + (-G.m_gs.x / 2f + G.m_player.PosCenter.x) / 100f, (-G.m_gs.y / 2f + G.m_player.PosCenter.y) / 100f), new Vector2(0.02f, 0.03f), G.m_main.m_spriteMinimapPlayer, GColors.Get(GColors.Enum.Blue));

                // update the camera
                Vector2 minimapViewSize = new Vector2(MinimapView_WorldHeight * MinimapView_GuiSize.x / MinimapView_GuiSize.y, MinimapView_WorldHeight);

                // Recreate a new Render Texture IFN
                int2 textureSize = new int2((int)(minimapViewSize.x * 4), (int)(minimapViewSize.y * 4));
                // With integer arithmetic the view is 100 * 400 / 250 = 160 by 100 cells, so the
                // render texture is 640x400, four pixels per cell. It is recreated when that size
                // changes or when the texture is no longer created.
                if (textureSize.x != m_renderTexture.width || textureSize.y != m_renderTexture.height || !m_renderTexture.IsCreated())
                {
                    // Detaches the camera first so it does not keep referencing the texture being
                    // released.
                    m_camera.targetTexture = null;
                    m_renderTexture.Release();
                    m_renderTexture = new RenderTexture(textureSize.x, textureSize.y, 0, RenderTextureFormat.ARGB32);
                    m_renderTexture.isPowerOfTwo = false;
                    m_renderTexture.wrapMode = TextureWrapMode.Clamp;
                    m_renderTexture.filterMode = FilterMode.Point;
                    m_renderTexture.Create();
                }

                // The camera is aimed only while its object is active; the texture is still kept
                // up to date otherwise.
                if (m_camera.gameObject.activeInHierarchy)
                {
                    m_camera.targetTexture = m_renderTexture;
                    m_camera.rect = new Rect(0, 0, 1, 1);
                    m_camera.orthographicSize = 1 / 2f;

                    // Clamps the view center so the view plus a 13-cell margin stays inside the
                    // world. For the 160x100 view, x stays in [93, width - 93] and y in [63,
                    // height - 63].
                    pos.x = Mathf.Clamp(pos.x, 0.5f * minimapViewSize.x + 13f, G.m_gs.x - (0.5f * minimapViewSize.x + 13f));
                    pos.y = Mathf.Clamp(pos.y, 0.5f * minimapViewSize.y + 13f, G.m_gs.y - (0.5f * minimapViewSize.y + 13f));

                    m_camera.transform.position = new Vector3(-10 + (-0.5f * G.m_gs.x + pos.x) / 100f, (-0.5f * G.m_gs.y + pos.y) / 100f, -1);
                }
            }
        }
    }
    /// <summary>
    /// In order of priority: an unmapped cell is black; cell content gives its main color, or a
    /// fixed yellow when the cell has grass; water above 0.3 gives the lava or water color; then
    /// the background surface color; otherwise ColorNothing. Alpha is forced opaque.
    /// </summary>
    Color32 GetColor(int i, int j)
    {
        bool isMapped = SWorld.Grid[i, j].HasFlag(CCell.Flag_IsMapped);

        if (isMapped == false)
            return Color.black;

        CItemCell elem = SWorld.Grid[i, j].GetContent();

        Color32 color = ColorNothing;
        if (elem != null)
        {
            if (SWorld.Grid[i, j].HasGrass())
                color = SMisc.GetColor(0xFFFF6E);
            else
                color = elem.m_mainColor;
        }
        else if (SWorld.Grid[i, j].m_water > 0.3f)
            color = SWorld.Grid[i, j].IsLava() ? GColors.m_colorLava : GColors.m_colorWater;
        else if (SWorld.Grid[i, j].HasBgSurface())
            color = SWorld.Grid[i, j].GetBgSurface().m_color;

        color.a = 255;
        return color;
    }
}
