/*
 * Sets the font of every active UI Text in the scene to globalFontStyle when ApplyGlobalFont is
 * called. ExecuteInEditMode lets this run outside play mode.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class TextSettings : MonoBehaviour
{
	public Font globalFontStyle;

	private Text[] textsInTHeScene;

	public void ApplyGlobalFont()
	{
		this.textsInTHeScene = FindObjectsOfType<Text>();
		for (int i = 0; i < this.textsInTHeScene.Length; i++)
		{
			this.textsInTHeScene[i].font = this.globalFontStyle;
		}
	}
}
