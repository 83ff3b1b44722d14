/*
 * Draws a rate readout in the top-left corner with IMGUI, scaled to screen height, and can cap the
 * frame rate in Awake. During play, each OnGUI call adds timeScale/deltaTime to a running sum.
 * Once the update interval passes, the label shows the mean of those samples and the sums reset.
 * Outside play mode the label just reads "FPS".
 */
using UnityEngine;

[ExecuteInEditMode]
public class FPSWatcher : MonoBehaviour
{

	[SerializeField]

	GUIStyle
		m_fpsStyle;

	[SerializeField]
	bool
		m_lockTargetFrameRate = true;

	[SerializeField]
	int
		m_targetFrameRate = 60;

	[SerializeField][Range(0,1)]

	float
		m_alpha = 1f;

	[SerializeField]
	Color
		m_color = Color.green,
		m_warnColor = Color.yellow,
		m_dangerColor = Color.red;

	[SerializeField][Range(0.001f,1)]

	float
		m_scale = 0.2f;

	[SerializeField]

	float
		m_updateInterval = 0.2f;

	float
		m_accum = 0,
		m_frames = 0;

	TextAnchor
		m_anchor = TextAnchor.UpperLeft;

	GUIContent
		m_content;

	float
		m_time = 0;

	void Awake ()
	{
		if (m_lockTargetFrameRate) {
			Application.targetFrameRate = m_targetFrameRate;
		}
	}

	void OnGUI ()
	{
		m_fpsStyle.richText = true;
		// For example, with a 1080-pixel screen and a scale of 0.2, g is 1080 * 0.2 / 50 = 4.32.
		float g = Screen.height * m_scale / 50f;
		GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, new Vector3 (g, g, 1));
		if (Application.isPlaying) {
			m_time += Time.deltaTime;
			// For example, a deltaTime of 0.02 at timeScale 1 adds 50.
			m_accum += Time.timeScale / Time.deltaTime;
			m_frames++;
			if (m_time > m_updateInterval) {
				// The timer resets to zero, so any time past the interval is dropped.
				m_time = 0;
				if (m_content == null) {
					m_content = new GUIContent ();
				}
				m_content.text = string.Format ("<size=50>FPS : {0:F2} ms</size>", m_accum / m_frames);
				m_accum = 0;
				m_frames = 0;
			}
		}
		GUI.color = new Color (m_color.r, m_color.g, m_color.b, m_alpha);
		if (m_content == null) {
			m_content = new GUIContent ("<size=50>FPS</size>");
		}

		Vector2 size = m_fpsStyle.CalcSize (m_content);
		// The measured size is also multiplied by g.
		Rect rect = new Rect (0, 0, size.x * g, size.y * g);

		GUI.Label (rect, m_content, m_fpsStyle);
	}
}
