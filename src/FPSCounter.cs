/*
 * Shows frames per second in a GUIText, recomputed every frequency seconds from counts of frames
 * and real elapsed time.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(GUIText))]
public class FPSCounter : MonoBehaviour
{
	public int FramesPerSec { get; protected set; }

	private IEnumerator FPS()
	{
		for (;;)
		{
			int lastFrameCount = Time.frameCount;
			float lastTime = Time.realtimeSinceStartup;
			yield return new WaitForSeconds(this.frequency);
			// Real time keeps the time scale from skewing the result; 30 frames over 0.5 seconds
			// shows 60.
			float timeSpan = Time.realtimeSinceStartup - lastTime;
			int frameCount = Time.frameCount - lastFrameCount;
			this.FramesPerSec = Mathf.RoundToInt(frameCount / timeSpan);
			this.gui_text.text = this.FramesPerSec.ToString();
		}
	}

	private void Start()
	{
		this.gui_text.text = string.Empty;
		this.StartCoroutine(this.FPS());
	}

	public GUIText gui_text;

	public float frequency = 0.5f;
}
