/*
 * Describes one item kind: its tiles, texture name, pickup duration, category and localized text,
 * plus virtual hooks that subclasses override. Init builds the world tile's sprite and an icon
 * sprite. It keeps a supplied bare icon on the shared icons texture, and otherwise derives the
 * icon from the world tile. RefreshNameDesc splits a localized "name|description" string and
 * appends whatever GetAdditionalDesc returns, which is how subclasses extend descriptions.
 */
using UnityEngine;

public class CItem
{
    /// <summary>
    /// Shared item with no tiles, so Init on it creates no sprites.
    /// </summary>
    public static readonly CItem None = new CItem(null, null);

    public string m_codeName;
    public ushort m_id;
    public string m_locTextId;
    public int m_pickupDuration = 1800;
    public string m_tileTextureName;
    public CTile m_tile;
    public CTile m_tileIcon;
    public string m_categoryId;
    public bool m_pickupDrawTileInsteadOfTileIcon;
    public bool m_pickupDrawNormalSize;
    public bool m_pickupPreventPick1sec;
    public CItemVars m_vars = new CItemVars();

    string m_name;
    string m_desc;

    public string Name { get { return m_name; } }
    public string Desc { get { return m_desc; } }

    //***********************************************************************

    public CItem(CTile tile, CTile tileIcon)
    {
        m_tile = tile;
        m_tileIcon = tileIcon;
    }

    //*************************************************************************

    public virtual void Init()
    {
        if (m_tile != null)
            m_tile.CreateSprite(m_tileTextureName);

        // An icon counts as bare only with neither sprites nor a texture name; only then is it
        // kept and pointed at the shared icons texture.
        if (m_tileIcon != null && m_tileIcon.m_sprites == null && m_tileIcon.m_textureName == null)
            m_tileIcon.m_textureName = "items_icons";
        else if (m_tile != null)
        {
            // Also reached when a supplied icon already has sprites or a texture name: it is
            // replaced by a new tile at the world tile's index and size, on the same texture.
            m_tileIcon = new CTile(m_tile.m_tileIndex.x, m_tile.m_tileIndex.y, 1, m_tile.m_tileSize.x, m_tile.m_tileSize.y);
            m_tileIcon.m_textureName = m_tile.m_textureName;
        }

        if (m_tileIcon != null)
            m_tileIcon.CreateSprite(m_tileIcon.m_textureName);
    }

    //*************************************************************************

    public virtual void OnUpdate()
    {

    }

    //*************************************************************************

    public virtual void OnDisplayHud(SScreen screen)
    {

    }

    //*************************************************************************

    internal void RefreshNameDesc()
    {
        string text = SLoc.GetText(m_locTextId);
        var splitted = text.Split('|');
        // Text without exactly one '|' only logs, leaving Name and Desc at their previous values
        // (null if never set).
        if (splitted.Length != 2)
            Debug.LogWarning("Error in item " + m_id + " text : [" + text + "]\n");
        else
        {
            m_name = splitted[0].Trim();
            m_desc = splitted[1].Trim() + GetAdditionalDesc();
        }
    }

    //*************************************************************************

    protected virtual string GetAdditionalDesc()
    {
        return string.Empty;
    }
}
