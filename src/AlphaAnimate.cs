/*
 * Fades a renderer's color alpha on a timeline counted from the start of each fade pass: hidden
 * until appearStartTime, fading in until appearEndTime, holding until disappearStartTime, then
 * fading out by disappearEndTime. Start reads the original color from the chosen shader property,
 * then starts the optional delayed Animation playback and the fade independently. After a pass,
 * the fade can restart, destroy the object or hide the renderer.
 */
using UnityEngine;
using System.Collections;




public class AlphaAnimate : MonoBehaviour 
{
	public bool awakeOnPlay = true;
	public float appearStartTime = 0.0f;
	public float appearEndTime = 1.0f;
	public float disappearStartTime = 2.0f;
	public float disappearEndTime = 3.0f;
	public float animationStartTime = 0.0f;
	public float animationMotionStartTime = 0.0f;
	public bool renderOffEndTime = false;

	public enum ColorType
	{
		/// <summary>
		/// Enum names are passed through ToString as shader property names, so they must match the
		/// material's properties.
		/// </summary>
		_TintColor,
		_Color,
	}

	public ColorType colorType = ColorType._Color;

	Color originalColor;
	Color hideColor;
	/// <summary>
	/// Alpha of the hidden state; 0 means fully transparent.
	/// </summary>
	public float hideRate;
	public bool destory = false;
	public bool loop = false;
	

	
	void Start()
	{
		originalColor = GetComponent<Renderer>().material.GetColor(colorType.ToString());
		if(animationMotionStartTime > 0.0f)
		StartCoroutine(InitMotionAnimate());
		if(awakeOnPlay)
		StartCoroutine(InitAlphaAnimate());
		
	}
		

	public IEnumerator InitMotionAnimate()
	{
		GetComponent<Animation>().Stop();
		Color _originalColor = GetComponent<Renderer>().material.GetColor(colorType.ToString());
		_originalColor.a = 0.0f;
		GetComponent<Renderer>().material.SetColor(colorType.ToString(), _originalColor);
		yield return new WaitForSeconds(animationMotionStartTime);
		GetComponent<Animation>().Play();
	}

	/// <summary>
	/// Uses hideColor, which is only set once StartAlphaAnimate has run, and writes material.color,
	/// which is the _Color property whatever colorType is.
	/// </summary>
	public void SetAlpha(float alphaRate)
	{
        hideColor.a = alphaRate;
        GetComponent<Renderer>().material.color = hideColor;
    }

	public IEnumerator InitAlphaAnimate()
	{
		GetComponent<Renderer>().enabled = true;
		yield return new WaitForSeconds(animationStartTime);
		StartCoroutine(StartAlphaAnimate());
	}

	public IEnumerator StartAlphaAnimate()
	{
		hideColor = originalColor;

		if(hideRate != 0.0f)
		{
			hideColor.a = hideRate;
		}
		else
		{
			hideColor.a = 0.0f;
		}
		float startTime = Time.time;

		if(0.0f < appearStartTime && 0.0f != appearEndTime)
		{
			GetComponent<Renderer>().material.color = hideColor;
			yield return new WaitForSeconds(appearStartTime);
		}
		
		float currentTime;
		if(appearStartTime != appearEndTime)
		{
			do
			{
				currentTime = Time.time - startTime;
				
				// With appear 0 to 1, currentTime 0.5 gives t 0.5, halfway; Color.Lerp clamps t to
				// 0..1, so frames past the end stay at the target color.
				float lerpTime = (currentTime - appearStartTime) / (appearEndTime - appearStartTime);
				Color setColor = Color.Lerp(hideColor, originalColor, lerpTime);
				GetComponent<Renderer>().material.SetColor(colorType.ToString(), setColor);
				yield return null;
			}while(currentTime < appearEndTime);
		}
		// Holds for disappearStartTime minus appearEndTime, e.g. 2 - 1 = 1 second; the hold is
		// skipped when appearEndTime is 0.
		if(0.0f != appearEndTime)
		yield return new WaitForSeconds(disappearStartTime - appearEndTime);

		if(disappearEndTime != disappearStartTime)
		{
			do
			{
				currentTime = Time.time - startTime;
				
				float lerpTime = (currentTime - disappearStartTime) / (disappearEndTime - disappearStartTime);
				Color setColor = Color.Lerp(originalColor, hideColor, lerpTime);
				GetComponent<Renderer>().material.SetColor(colorType.ToString(), setColor);
				yield return null;
			}while(currentTime < disappearEndTime);
		}

		// Looping starts a fresh pass as a new coroutine, and the destroy and render-off checks
		// below still run in this pass.
		if(loop)
		{
			StartCoroutine(StartAlphaAnimate());
		}
		if(destory)
		{
			Destroy(gameObject);
		}
		if(renderOffEndTime == true)
		{
			GetComponent<Renderer>().enabled = false;
		}
	}
	
	
}
