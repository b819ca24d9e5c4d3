/*
 * Implements character-class tabs that share one static list of live tabs and a static selected
 * class. The first tab created seeds the selection from GHGlobal.SelectPlayerType. Clicking
 * another tab re-highlights every tab, stores the class here and in MenuMainCastle, and then
 * refreshes the item shop and the training state UI. The list is released when the last tab is
 * destroyed, so the next first Awake seeds the selection again.
 */
using System.Collections.Generic;
using UnityEngine;

public class SelectCharacterLobbyUI : MonoBehaviour
{
    private static BetterList<SelectCharacterLobbyUI> trainingSelectCharacters = null;
    public static Server.ClassType selectCharacterType = Server.ClassType.SwordMan;

    private UISprite backgroundSprite = null;
    public Server.ClassType classType = Server.ClassType.SwordMan;
    private readonly string selectSpriteName = "btnTabActive";
    private readonly string normalSpriteName = "btnTabNormal";

    private void Awake()
    {
        if (trainingSelectCharacters == null)
        {
            trainingSelectCharacters = new BetterList<SelectCharacterLobbyUI>();
            selectCharacterType = GHGlobal.SelectPlayerType;
        }

        trainingSelectCharacters.Add(this);
        // SetState relies on the first UISprite found among the children.
        backgroundSprite = GetComponentInChildren<UISprite>();
        // Initial highlight follows GHGlobal.SelectPlayerType, which the first tab copies into the
        // static selectCharacterType.
        SetState(GHGlobal.SelectPlayerType == this.classType);
    }

    private void OnDestroy()
    {
        if (trainingSelectCharacters != null)
        {
            trainingSelectCharacters.Remove(this);
            if (trainingSelectCharacters.size == 0)
            {
                trainingSelectCharacters.Release();
                trainingSelectCharacters = null;
            }
        }
    }

    public void SetState(bool isSelect)
    {
        backgroundSprite.spriteName = isSelect ? selectSpriteName : normalSpriteName;
    }

    private void OnClick()
    {
        // Clicking the class that is already selected does nothing.
        if (selectCharacterType == this.classType)
            return;

        foreach (SelectCharacterLobbyUI character in trainingSelectCharacters)
        {
            character.SetState(character.classType == this.classType);
        }
        selectCharacterType = this.classType;

        MenuMainCastle.SelectCharacterType = this.classType;
        ItemShop.instance.UpdateItemList();

        TrainingCharacterStateUI.RefreshUI();
    }

   
}
