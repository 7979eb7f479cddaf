/// <summary>
/// Registers a named set of recipes in the global GRecipeGroups list, stamps each recipe with the
/// group id and adds every recipe to each given auto-builder's recipe list.
/// </summary>
public class CRecipesGroup
{
	public		string			m_groupId;
	public		CRecipe[]		m_recipes;

	public	CRecipesGroup(string groupId, CItem_MachineAutoBuilder[] autobuilders, params CRecipe[] recipes)
	{
		if (GRecipeGroups.RecipesGroups == null)
			GRecipeGroups.RecipesGroups = new System.Collections.Generic.List<CRecipesGroup>();
		GRecipeGroups.RecipesGroups.Add(this);
		m_groupId = groupId;
		m_recipes = recipes;
		for (int i = 0; i < recipes.Length; i++)
		{
			m_recipes[i].m_groupId = groupId;
			for (int b = 0; b < autobuilders.Length; b++)
				autobuilders[b].m_recipes.Add(m_recipes[i]);
		}
	}
}
