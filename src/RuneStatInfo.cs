/*
 * Shows one stat name and value, then fits a highlight sprite to the name text. Init finds the
 * children, writes both texts, activates the object and starts a coroutine. One frame later the
 * coroutine gives the name a freshly added BoxCollider and copies that collider's size into the
 * sprite's scale.
 */
using UnityEngine;
using System.Collections;

public class RuneStatInfo : MonoBehaviour 
{
    TextMesh statName;
    TextMesh statValue;
    UISprite bounceArea;
    BoxCollider bounceCollider;

	public void Init( string strName, string strValue )
    {
        statName = transform.FindChild("StatName").GetComponent<TextMesh>();
        statValue = transform.FindChild("StatValue").GetComponent<TextMesh>();
        bounceArea = transform.FindChild( "StatName/BounceArea" ).GetComponent<UISprite>();

        statName.text = strName ;
        statValue.text = strValue ;

        gameObject.SetActive( true );

        StagePropertie.RegisteUnload( this );

        StartCoroutine(DuplicateCollider());
    }

    IEnumerator DuplicateCollider()
    {
        //텍스트변경에 따른 콜라이더사이즈 조절
        yield return null; //BoxCollider GenerateCollider()가 반영되는 시간

        // Any existing collider is destroyed and replaced, so the new collider's size follows the
        // current text rather than earlier text.
        if (statName.gameObject.GetComponent<BoxCollider>() == null)
        {
            bounceCollider = statName.gameObject.AddComponent<BoxCollider>();
        }
        else
        {
            bounceCollider = statName.gameObject.GetComponent<BoxCollider>();
            Destroy(bounceCollider);
            bounceCollider = statName.gameObject.AddComponent<BoxCollider>();
        }

        bounceArea.transform.localScale = new Vector3(bounceCollider.size.x, bounceCollider.size.y, bounceCollider.size.z);
    }
}
