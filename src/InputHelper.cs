/*
 * Reads mouse and keyboard input through Unity's Input class and wraps one shared on-screen
 * keyboard. Pointer positions are taken in world space through the camera found by name in Start.
 * ClickedArea records a press by storing its start point and setting the drag flag. On the frame
 * the button is released, the four Did*Drag methods compare that start with the release point, and
 * LateUpdate then clears the flag. The keyboard members are static and share one
 * TouchScreenKeyboard, so every caller sees the same keyboard and text.
 */
using UnityEngine;

public class InputHelper : MonoBehaviour {
	/// <summary>
	/// Set only in Start, by looking up an object named tk2dCamera; if none exists,
	/// GetMouseScreenPosition throws a NullReferenceException.
	/// </summary>
	private GameObject m_Camera;
	/// <summary>
	/// Static, so one keyboard is shared by all instances; it stays null until ShowOnScreenKeyboard
	/// first runs.
	/// </summary>
	static TouchScreenKeyboard onscreenKeys;
	
	/// <summary>
	/// True from a press seen by ClickedArea until the first LateUpdate in which the left button is
	/// up; m_DraggingStart holds the world point of that press.
	/// </summary>
	bool m_IsDragging;
	Vector2 m_DraggingStart;
	
	void Start() {
		m_Camera = GameObject.Find("tk2dCamera");
		
		m_IsDragging = false;
		m_DraggingStart = new Vector2(0, 0);
	}
	
	void Update() {
	}
	
	void LateUpdate() {
		// LateUpdate runs after every Update, so Did*Drag methods called from an Update on the
		// release frame still see the flag set; it is cleared only afterwards, so a release is
		// reported on one frame only.
		if (!Input.GetMouseButton(0)) {
			m_IsDragging = false;
		}
	}

	public static bool AndroidBackButtonHit() {
		return Input.GetKeyDown(KeyCode.Escape);
	}

    public static void ShowOnScreenKeyboard(string textInKeyboard) {
		// Opens a new keyboard only when none exists or the last one is no longer active, so
		// calling this every frame while the keyboard is up neither reopens it nor resets its
		// text.
		if (onscreenKeys == null) {
			onscreenKeys = TouchScreenKeyboard.Open(textInKeyboard);
		}
		else if (!onscreenKeys.active) {
			onscreenKeys = TouchScreenKeyboard.Open(textInKeyboard);
		}
	}

    public static void HideOnScreenKeyboard() {
	}

    /// <summary>
    /// True too when no keyboard was ever opened.
    /// </summary>
    public static bool OnScreenKeyboardWasClosed() {
		return onscreenKeys == null || !onscreenKeys.active;
	}

    public static string GetOnScreenKeyboardInput() {
		if (onscreenKeys != null) {
			return onscreenKeys.text;
		}
		
		return string.Empty;
	}
	
	public static void ForceOnScreenKeyboardMaxChars(int numberOfChars) {
		if (onscreenKeys == null) return;
		
		// Cuts the text to its first numberOfChars characters, e.g. "abcdef" with 4 becomes
		// "abcd"; shorter text is left as is, and a negative count makes Substring throw
		// ArgumentOutOfRangeException.
		if (onscreenKeys.text.Length > numberOfChars) {
			onscreenKeys.text = onscreenKeys.text.Substring(0, numberOfChars);
		}
	}

    public static void ClearOnScreenKeyboard() {
		if (onscreenKeys != null) {
			onscreenKeys.text = string.Empty;
		}
	}
	
	/// <summary>
	/// Returns true only on the frame the left button goes down strictly inside the rectangle from
	/// pos to pos + size. Every press, inside or not, also records the drag start, so it must be
	/// called on press frames for the drag methods to work.
	/// </summary>
	public bool ClickedArea(Vector2 pos, Vector2 size) {
		if (Input.GetMouseButtonDown(0)) {
			Vector2 mousePos = GetMouseScreenPosition();
			m_DraggingStart = mousePos;
			m_IsDragging = true;

			if (mousePos.x > pos.x && mousePos.x < pos.x + size.x && mousePos.y > pos.y && mousePos.y < pos.y + size.y) {
				return true;
			}
		}
		
		return false;
	}

    public Vector2 GetMouseScreenPosition() {
		// The pixel position becomes world units of that camera and z is dropped; ClickedArea and
		// the drag methods compare these world values, not pixels.
		Vector3 mouseWorldPos = m_Camera.camera.ScreenToWorldPoint(Input.mousePosition);
		return new Vector2(mouseWorldPos.x, mouseWorldPos.y);
	}
	
	/// <summary>
	/// Example: start (100, 50), area at (0, 0) sized (200, 100), release (20, 60),
	/// maximumDragHeight 30, minimumDragLength 50; the vertical drift of 10 is below 30, 20 lies
	/// left of 100, and the 80 units moved exceed 50, so it returns true.
	/// </summary>
	public bool DidLeftDrag(int maximumDragHeight, int minimumDragLength, Vector2 startDraggingPos, Vector2 startDraggingSize) {
		if (m_IsDragging == false) return false;
		// A button still held means the gesture has not ended yet.
		if (Input.GetMouseButton(0)) return false;

		// The press must have started in the area: x above its left edge and up to its right edge,
		// y strictly between its bottom and top.
		if (m_DraggingStart.x <= startDraggingPos.x || m_DraggingStart.x > startDraggingPos.x + startDraggingSize.x) return false;
		if (m_DraggingStart.y <= startDraggingPos.y || m_DraggingStart.y >= startDraggingPos.y + startDraggingSize.y) return false;

		Vector2 releasePos = GetMouseScreenPosition();
		
		if (Mathf.Abs(releasePos.y-m_DraggingStart.y) >= maximumDragHeight) return false;
		if (releasePos.x >= m_DraggingStart.x) return false;
		if ( Mathf.Abs(releasePos.x-m_DraggingStart.x) <= minimumDragLength) return false;

		return true;
	}
	
	/// <summary>
	/// Same tests as DidLeftDrag, but the release must lie to the right of the start by more than
	/// minimumDragLength.
	/// </summary>
	public bool DidRightDrag(int maximumDragHeight, int minimumDragLength, Vector2 startDraggingPos, Vector2 startDraggingSize) {
		if (m_IsDragging == false) return false;
		if (Input.GetMouseButton(0)) return false;
		
		if (m_DraggingStart.x <= startDraggingPos.x || m_DraggingStart.x > startDraggingPos.x + startDraggingSize.x) return false;
		if (m_DraggingStart.y <= startDraggingPos.y || m_DraggingStart.y >= startDraggingPos.y + startDraggingSize.y) return false;

		Vector2 releasePos = GetMouseScreenPosition();
		
		if (Mathf.Abs(releasePos.y-m_DraggingStart.y) >= maximumDragHeight) return false;
		if (releasePos.x <= m_DraggingStart.x) return false;
		if ( Mathf.Abs(releasePos.x-m_DraggingStart.x) <= minimumDragLength) return false;
		
		return true;
	}
	
	/// <summary>
	/// For vertical drags maximumDragHeight bounds the sideways drift in x, and the release must
	/// lie above the start (greater y) by more than minimumDragLength.
	/// </summary>
	public bool DidUpDrag(int maximumDragHeight, int minimumDragLength, Vector2 startDraggingPos, Vector2 startDraggingSize) {
		if (m_IsDragging == false) return false;
		if (Input.GetMouseButton(0)) return false;
		
		if (m_DraggingStart.x <= startDraggingPos.x || m_DraggingStart.x > startDraggingPos.x + startDraggingSize.x) return false;
		if (m_DraggingStart.y <= startDraggingPos.y || m_DraggingStart.y >= startDraggingPos.y + startDraggingSize.y) return false;

		Vector2 releasePos = GetMouseScreenPosition();
		
		if (Mathf.Abs(releasePos.x-m_DraggingStart.x) >= maximumDragHeight) return false;
		if (releasePos.y <= m_DraggingStart.y) return false;
		if ( Mathf.Abs(releasePos.y-m_DraggingStart.y) <= minimumDragLength) return false;
		
		return true;
	}
	
	/// <summary>
	/// Same as DidUpDrag, but the release must lie below the start.
	/// </summary>
	public bool DidDownDrag(int maximumDragHeight, int minimumDragLength, Vector2 startDraggingPos, Vector2 startDraggingSize) {
		if (m_IsDragging == false) return false;
		if (Input.GetMouseButton(0)) return false;
		
		if (m_DraggingStart.x <= startDraggingPos.x || m_DraggingStart.x > startDraggingPos.x + startDraggingSize.x) return false;
		if (m_DraggingStart.y <= startDraggingPos.y || m_DraggingStart.y >= startDraggingPos.y + startDraggingSize.y) return false;

		Vector2 releasePos = GetMouseScreenPosition();
		
		if (Mathf.Abs(releasePos.x-m_DraggingStart.x) >= maximumDragHeight) return false;
		if (releasePos.y >= m_DraggingStart.y) return false;
		if ( Mathf.Abs(releasePos.y-m_DraggingStart.y) <= minimumDragLength) return false;
		
		return true;
	}
}
