/*
 * Defines crafting recipes as one output and up to three input stacks, each stack pairing an item
 * with a count and a probability.
 */
using UnityEngine;

public class CRecipe
{
	/// <summary>
	/// Filled in by CRecipesGroup when the recipe is registered.
	/// </summary>
	public 			string 		m_groupId;
	public			CStack		m_out;
	public			CStack		m_in1;
	public			CStack		m_in2;
	public			CStack		m_in3;
	public			bool		m_isUpgrade;

	public			CRecipe(CItem itemOut = null, int nbOut = 0, CItem itemIn1 = null, int nbIn1 = 0, CItem itemIn2 = null, int nbIn2 = 0, CItem itemIn3 = null, int nbIn3 = 0, bool isUpgrade = false)
	{
		m_out = new CStack(itemOut, nbOut);
		m_in1 = new CStack(itemIn1, nbIn1);
		m_in2 = new CStack(itemIn2, nbIn2);
		m_in3 = new CStack(itemIn3, nbIn3);
		m_isUpgrade = isUpgrade;
	}
}

public class CStack
{
	public CItem	m_item;
	public int	m_nb = 1;
	public float m_probability = 1;

	public	CStack(CItem item, int nb = 1, float probability = 1)
	{
		m_item = item;
		m_nb = nb;
		m_probability = probability;
	}

	/// <summary>
	/// Takes flat triples of item, count and probability. The count must be a boxed int, while the
	/// probability goes through Convert.ToSingle. A length not divisible by three is logged with
	/// the first item's id.
	/// </summary>
	public static CStack[] CreateList(params object[] items)
	{
		if (items.Length % 3 != 0)
			Debug.LogError("Error creating a stack list " + ((items.Length > 0 && items[0] is CItem) ? "(id=" + (items[0] as CItem).m_id + ")" : string.Empty));
		CStack[]	list = new CStack[items.Length / 3];
		for (int i = 0; i * 3 < items.Length; i++)
			list[i] = new CStack(items[i * 3] as CItem, (int)items[i * 3 + 1], System.Convert.ToSingle(items[i * 3 + 2]));
		return list;
	}
}
