/*
 * Drives the game through GameRun and simulated Input to check two item actions end to end. In
 * one, a laser gun selected in the bar damages a monster while the left button is held over it. In
 * the other, an auto-builder's crafting screen turns a recipe's two inputs into its output.
 */
using System.Collections;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ItemTests
{
    [Fact]
    public void AGunInTheBarFiredAtAMonsterLowersItsHp()
    {
        GameRun.StartNewGame();
        SItems.AddToInventory(GItems.gunLaser, 1, true);
        Assert.Equal(GItems.gunLaser, SItems.GetItemSelected());
        CUnit monster = SSingleton<SUnits>.Inst.SpawnUnit(GUnits.firefly, G.m_player.PosCenter + new Vector2(3, 1));
        float hp = monster.GetHp();

        Input.SetMouseButton(0, true);
        // The loop aims again every frame because the firefly moves. It stops once hp changes or
        // after 60 frames, so a gun that never hits fails the assertion below instead of hanging.
        for (int i = 0; i < 60 && monster.GetHp() == hp; i++)
        {
            GameRun.MouseAtWorld(monster.PosCenter);
            GameRun.Frames(1);
        }
        Input.SetMouseButton(0, false);

        Assert.True(monster.GetHp() < hp);
    }

    [Fact]
    public void AnAutoBuilderCraftsTheFirstRecipeFromTheInventory()
    {
        GameRun.StartNewGame();
        int2 cell = GameRun.PlaceNearPlayer(GItems.autoBuilderMK1);
        CRecipe recipe = GItems.autoBuilderMK1.m_recipes[0];
        SItems.AddToInventory(recipe.m_in1.m_item, recipe.m_in1.m_nb);
        SItems.AddToInventory(recipe.m_in2.m_item, recipe.m_in2.m_nb);

        GameRun.Press(KeyCode.E);
        Assert.True(SScreenCrafting.IsOpen());
        // The crafting screen's rows are private, so reflection reads m_guiRecipes. Row 0 is
        // expected to be the first recipe, whose inputs were just added.
        var recipes = (IList)typeof(SScreenCrafting).GetField("m_guiRecipes", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(SScreenCrafting.Inst);
        GameRun.Click(((SScreenCrafting.GuiRecipe)recipes[0]).m_guiOut);

        Assert.Equal(recipe.m_out.m_nb, (int)SItems.GetStack(recipe.m_out.m_item).m_nb);
        Assert.Equal(0, (int)SItems.GetStack(recipe.m_in1.m_item).m_nb);
        Assert.Equal(0, (int)SItems.GetStack(recipe.m_in2.m_item).m_nb);
    }
}
