/*
 * Keeps a group of auto-sized TextMeshPro labels at one shared font size. Each label's configured
 * maximum is saved in Awake and restored before every refit. Localization asks registered groups
 * to refit when the language changes.
 */
using System.Collections;
using UnityEngine;
using TMPro;

public class GroupTextFiter : MonoBehaviour
{
	public TextMeshProUGUI[] texts;

	private float[] textsMaxFontSize;

	private void Awake ()
	{
		textsMaxFontSize = new float[texts.Length];

		for ( int i = 0; i < texts.Length; i++ )
		{
			textsMaxFontSize[i] = texts[i].fontSizeMax;
		}
	}

	private void Start ()
	{
		Localization.AddTextGroup( this );
		InvokeRefresh();
	}

	private void OnDestroy ()
	{
		Localization.RemoveTextGroup( this );
	}

	private void OnEnable ()
	{
		InvokeRefresh();
	}

	private void RestoreOriginalSize ()
	{
		for ( int i = 0; i < texts.Length; i++ )
		{
			texts[i].fontSizeMax = textsMaxFontSize[i];
		}
	}

	public void InvokeRefresh ()
	{
		if ( gameObject.activeSelf == false )
			return;

		RestoreOriginalSize();
		StartCoroutine( FitSize() );
	}

	private IEnumerator FitSize ()
	{
		// The delay lets TextMeshPro auto-size each label from its restored maximum before the
		// sizes are read.
		yield return new WaitForSeconds( 0.1f );
		// Starting at 200 caps the shared size even when every label ended up larger.
		float lowestMaxSize = 200;
		for ( int i = 0; i < texts.Length; i++ )
		{
			lowestMaxSize = Mathf.Min( lowestMaxSize, texts[i].fontSize );
		}

		for ( int i = 0; i < texts.Length; i++ )
		{
			texts[i].fontSizeMax = lowestMaxSize;
		}
	}
}
