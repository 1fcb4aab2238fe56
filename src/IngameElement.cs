/*
 * Animates one grid piece and holds its type code. Swap, ShowErrorSwap and StartFallingDown each
 * record a start time and the current position. Each frame, Update then places the object purely
 * from the elapsed time, and clears each flag when its animation ends. IsResting reports whether
 * none of the three is active. Explode hides the sprite, fires particles and marks the piece dead,
 * after which Update stops animating and destroys the object once TIME_TO_KEEP_ALIVE seconds have
 * passed.
 */
using UnityEngine;

public class IngameElement : MonoBehaviour, System.ICloneable {

	/// <summary>
	/// Element types, as stored in map files; 0 is an empty cell and 1 to 7 the plain pieces.
	/// </summary>
	public const int ELEM_IDX_NONE = 0;
	public const int ELEM_IDX_BLUE_SQUARE = 1;
	public const int ELEM_IDX_GREEN_SPHERE = 2;
	public const int ELEM_IDX_PURPLE_DIAMOND = 3;
	public const int ELEM_IDX_BRONZE_TRIANGLE = 4;
	public const int ELEM_IDX_GOLD_BAR = 5;
	public const int ELEM_IDX_RED_OCTAGON = 6;
	public const int ELEM_IDX_GREY_PENTAGON = 7;
	public const int ELEM_IDX_BOMB = 8;
	public const int ELEM_IDX_FUSE = 9;
	public const int ELEM_IDX_ROCK = 10;
	public const int ELEM_IDX_KEY = 11;
	public const int ELEM_IDX_PADLOCK = 12;
	public const int ELEM_IDX_STOPWATCH = 13;
	public const int ELEM_IDX_GLOWING_RED = 14;
	public const int ELEM_IDX_DYNAMITE_RED = 15;
	public const int ELEM_IDX_DYNAMITE_GREEN = 16;
	public const int ELEM_IDX_DYNAMITE_BLUE = 17;
	public const int ELEM_IDX_DYNAMITE_YELLOW = 18;

	/// <summary>
	/// Seconds an exploded element stays in the scene, counted from m_DieTime in Update, so its
	/// particle effects can finish playing before the object is destroyed.
	/// </summary>
	private const float TIME_TO_KEEP_ALIVE = 1.5f;

	// Should be set from outside by the level manager
	private int m_ElementType;

	// Swapping
	private bool m_IsSwapping;
	private int m_SwapDirection; // 1 = up, 2 = right, 3 = down, 4 = left
	private float m_SwapStartTime;
	private Vector3 m_SwapInitialPosition;

	// Error swapping
	private bool m_IsErrorSwapping;
	private int m_ErrorSwapDirection; // 1 = up, 2 = right, 3 = down, 4 = left
	private float m_ErrorSwapStartTime;
	private Vector3 m_ErrorSwapInitialPosition;

	// Falling
	private bool m_IsFallingDown;
	private float m_FallingStartTime;
	private int m_FallingNumberOfRows;
	private Vector3 m_FallingInitialPosition;

	// After explosion
	private bool m_IsStillAlive;
	private float m_DieTime;

	// The button (used to get the size of the element)
	private ClickableTK2DSpriteButton m_SpriteButton;

    /// <summary>
    /// Explicit ICloneable implementation that forwards to the typed Clone, so both paths return
    /// the same shallow copy.
    /// </summary>
    System.Object System.ICloneable.Clone()
    {
        return Clone();
    }

	// Use this for initialization
	void Start () {
		// Update only animates while this flag is true; Explode and StopExisting clear it.
		m_IsStillAlive = true;
		m_SpriteButton = gameObject.GetComponent<ClickableTK2DSpriteButton>();
	}
	
	// Update is called once per frame
	void Update () {
		// Swap, error swap and fall are checked independently, so more than one can update the
		// position in the same frame.
		if (m_IsStillAlive) {
			if (m_IsSwapping) {
				UpdateSwapping();
			}
			if (m_IsErrorSwapping) {
				UpdateErrorSwapping();
			}
			if (m_IsFallingDown) {
				UpdateFalling();
			}
		} else if (Time.time - m_DieTime > TIME_TO_KEEP_ALIVE) {
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// m_SpriteButton is fetched in Start, so this and GetSize give results only once Start has
	/// run.
	/// </summary>
	public Vector2 GetDownLeftPos()
	{
		return m_SpriteButton.GetDownLeftPos();
	}

	public Vector2 GetSize()
	{
		return m_SpriteButton.GetSize();
	}

	public void SetElementType(int elementType) {
		m_ElementType = elementType;
	}

	public int GetElementType() {
		return m_ElementType;
	}

	public void ShowErrorSwap(int direction) {
		// An error swap is refused while either kind of swap is running, but Swap below checks
		// only m_IsSwapping, so a real swap can start during an error swap.
		if (m_IsErrorSwapping || m_IsSwapping) {
			return;
		}
		m_IsErrorSwapping = true;
		m_ErrorSwapDirection = direction;
		m_ErrorSwapStartTime = Time.time;
		// The start position is captured here; the animation is always computed as an offset from
		// it, never from the current position.
		m_ErrorSwapInitialPosition = gameObject.transform.position;
	}

	public void Swap(int direction) {
		if (m_IsSwapping) {
			return;
		}
		m_IsSwapping = true;
		m_SwapDirection = direction;
		m_SwapStartTime = Time.time;
		m_SwapInitialPosition = gameObject.transform.position;
	}

	private void UpdateSwapping() {

		if (!m_IsSwapping) {
			return;
		}

		// The small timer is because of a bug in Unity, sometimes it makes one element skip half of the movement in an update for no visible reason
		if (Time.time - m_SwapStartTime < 0.001f) {
			return;
		}

		// The swapping lasts 0.15 seconds
		if (Time.time - m_SwapStartTime < GlobalDefines.TIME_TO_SWAP_TWO_ELEMENTS){
			// Fraction of the swap completed, from 0 towards 1; at half of
			// TIME_TO_SWAP_TWO_ELEMENTS it is 0.5, placing the element half a ROW_SPACING or
			// COL_SPACING away.
			float amountMoved = (Time.time - m_SwapStartTime) / GlobalDefines.TIME_TO_SWAP_TWO_ELEMENTS;
			switch (m_SwapDirection) {
			case GlobalDefines.DIRECTION_N:
				gameObject.transform.position = new Vector3(m_SwapInitialPosition.x, m_SwapInitialPosition.y + (amountMoved * GlobalDefines.ROW_SPACING), m_SwapInitialPosition.z);
				break;
			case GlobalDefines.DIRECTION_E:
				gameObject.transform.position = new Vector3(m_SwapInitialPosition.x + (amountMoved * GlobalDefines.COL_SPACING), m_SwapInitialPosition.y, m_SwapInitialPosition.z);
				break;
			case GlobalDefines.DIRECTION_S:
				gameObject.transform.position = new Vector3(m_SwapInitialPosition.x, m_SwapInitialPosition.y - (amountMoved * GlobalDefines.ROW_SPACING), m_SwapInitialPosition.z);
				break;
			case GlobalDefines.DIRECTION_W:
				gameObject.transform.position = new Vector3(m_SwapInitialPosition.x - (amountMoved * GlobalDefines.COL_SPACING), m_SwapInitialPosition.y, m_SwapInitialPosition.z);
				break;
			}
		} else {
			// Ensure the precision of the swap after finish moving
			switch (m_SwapDirection) {
			case GlobalDefines.DIRECTION_N:
				gameObject.transform.position = new Vector3(m_SwapInitialPosition.x, m_SwapInitialPosition.y + GlobalDefines.ROW_SPACING, m_SwapInitialPosition.z);
				break;
			case GlobalDefines.DIRECTION_E:
				gameObject.transform.position = new Vector3(m_SwapInitialPosition.x + GlobalDefines.COL_SPACING, m_SwapInitialPosition.y, m_SwapInitialPosition.z);
				break;
			case GlobalDefines.DIRECTION_S:
				gameObject.transform.position = new Vector3(m_SwapInitialPosition.x, m_SwapInitialPosition.y - GlobalDefines.ROW_SPACING, m_SwapInitialPosition.z);
				break;
			case GlobalDefines.DIRECTION_W:
				gameObject.transform.position = new Vector3(m_SwapInitialPosition.x - GlobalDefines.COL_SPACING, m_SwapInitialPosition.y, m_SwapInitialPosition.z);
				break;
			}
			m_IsSwapping = false;
		}
	}

	private void UpdateErrorSwapping() {

		if (!m_IsErrorSwapping) {
			return;
		}
		// Same short start-up wait as in UpdateSwapping.
		if (Time.time - m_ErrorSwapStartTime < 0.001f) {
			return;
		}

		// This already takes into acount the increase and decrease in movement
		if (Time.time - m_ErrorSwapStartTime < GlobalDefines.TIME_TO_ERROR_SWAP){
			// The element goes out and back within TIME_TO_ERROR_SWAP. For the first half the
			// doubled fraction runs 0 to 1, so at fraction 0.25 the element is half a spacing out
			// and at 0.5 a full spacing out.
			float amountMoved = (Time.time - m_ErrorSwapStartTime) / GlobalDefines.TIME_TO_ERROR_SWAP;
			if (amountMoved < 0.5f) {
				amountMoved *= 2;
				switch (m_ErrorSwapDirection) {
				case GlobalDefines.DIRECTION_N:
					gameObject.transform.position = new Vector3(m_ErrorSwapInitialPosition.x, m_ErrorSwapInitialPosition.y + (amountMoved * GlobalDefines.ROW_SPACING), m_ErrorSwapInitialPosition.z);
					break;
				case GlobalDefines.DIRECTION_E:
					gameObject.transform.position = new Vector3(m_ErrorSwapInitialPosition.x + (amountMoved * GlobalDefines.COL_SPACING), m_ErrorSwapInitialPosition.y, m_ErrorSwapInitialPosition.z);
					break;
				case GlobalDefines.DIRECTION_S:
					gameObject.transform.position = new Vector3(m_ErrorSwapInitialPosition.x, m_ErrorSwapInitialPosition.y - (amountMoved * GlobalDefines.ROW_SPACING), m_ErrorSwapInitialPosition.z);
					break;
				case GlobalDefines.DIRECTION_W:
					gameObject.transform.position = new Vector3(m_ErrorSwapInitialPosition.x - (amountMoved * GlobalDefines.COL_SPACING), m_ErrorSwapInitialPosition.y, m_ErrorSwapInitialPosition.z);
					break;
				}
			} else {
				// Second half mirrors the first: at fraction 0.75, (0.75 - 0.5) * 2 = 0.5, then 1
				// - 0.5 = 0.5, so the element is halfway back to its start.
				amountMoved -= 0.5f;
				amountMoved *= 2;
				amountMoved = 1 - amountMoved;
				switch (m_ErrorSwapDirection) {
				case GlobalDefines.DIRECTION_N:
					gameObject.transform.position = new Vector3(m_ErrorSwapInitialPosition.x, m_ErrorSwapInitialPosition.y + (amountMoved * GlobalDefines.ROW_SPACING), m_ErrorSwapInitialPosition.z);
					break;
				case GlobalDefines.DIRECTION_E:
					gameObject.transform.position = new Vector3(m_ErrorSwapInitialPosition.x + (amountMoved * GlobalDefines.COL_SPACING), m_ErrorSwapInitialPosition.y, m_ErrorSwapInitialPosition.z);
					break;
				case GlobalDefines.DIRECTION_S:
					gameObject.transform.position = new Vector3(m_ErrorSwapInitialPosition.x, m_ErrorSwapInitialPosition.y - (amountMoved * GlobalDefines.ROW_SPACING), m_ErrorSwapInitialPosition.z);
					break;
				case GlobalDefines.DIRECTION_W:
					gameObject.transform.position = new Vector3(m_ErrorSwapInitialPosition.x - (amountMoved * GlobalDefines.COL_SPACING), m_ErrorSwapInitialPosition.y, m_ErrorSwapInitialPosition.z);
					break;
				}
			}
		} else {
			// Every direction case restores the captured start position, so the element ends where
			// it began.
			switch (m_ErrorSwapDirection) {
			case GlobalDefines.DIRECTION_N:
				gameObject.transform.position = m_ErrorSwapInitialPosition;
				break;
			case GlobalDefines.DIRECTION_E:
				gameObject.transform.position = m_ErrorSwapInitialPosition;
				break;
			case GlobalDefines.DIRECTION_S:
				gameObject.transform.position = m_ErrorSwapInitialPosition;
				break;
			case GlobalDefines.DIRECTION_W:
				gameObject.transform.position = m_ErrorSwapInitialPosition;
				break;
			}
			m_IsErrorSwapping = false;
		}
	}

	public void StartFallingDown(int numberOfRows) {
		// A call during a fall keeps the original start time and position and only adds rows.
		// Because position works out to elapsed / TIME_TO_FALL_ONE_ROW * ROW_SPACING regardless of
		// the row count, the element keeps its speed without a jump and only its end point moves
		// further down.
		if (m_IsFallingDown) {
			m_FallingNumberOfRows += numberOfRows;
		} else {
			m_IsFallingDown = true;
			m_FallingStartTime = Time.time;
			m_FallingNumberOfRows = numberOfRows;
			m_FallingInitialPosition = gameObject.transform.position;
		}
	}

	private void UpdateFalling() {

		if (!m_IsFallingDown) {
			return;
		}

		// The small timer is because of a bug in Unity, sometimes it makes one element skip half of the movement in an update for no visible reason
		if (Time.time - m_FallingStartTime < 0.001f) {
			return;
		}

		// The falling lasts 0.15 seconds per each row to fall
		if (Time.time - m_FallingStartTime < GlobalDefines.TIME_TO_FALL_ONE_ROW * m_FallingNumberOfRows){
			float amountMoved = (Time.time - m_FallingStartTime) / (GlobalDefines.TIME_TO_FALL_ONE_ROW * m_FallingNumberOfRows);
			gameObject.transform.position = new Vector3(m_FallingInitialPosition.x, m_FallingInitialPosition.y - (amountMoved * (GlobalDefines.ROW_SPACING * m_FallingNumberOfRows)), m_FallingInitialPosition.z);
		} else {
			// Ensure the precision of the fall after finish moving
			gameObject.transform.position = new Vector3(m_FallingInitialPosition.x, m_FallingInitialPosition.y - (GlobalDefines.ROW_SPACING * m_FallingNumberOfRows), m_FallingInitialPosition.z);
			m_IsFallingDown = false;
		}
	}

	/// <summary>
	/// True only when no swap, error swap or fall is running.
	/// </summary>
	public bool IsResting ()
	{
		return !m_IsSwapping && !m_IsFallingDown && !m_IsErrorSwapping;
	}

	public void Explode() {

		// A bit ugly but works pretty well
		// We hide the element (it could be the image of a hero instead of one of the element)
		gameObject.renderer.enabled = false;
		// And trigger the particle effects
		gameObject.transform.FindChild("Ingame_Element_Explosion").particleEmitter.Emit();
		// Also check if it has other effects
		Transform bombParticles = gameObject.transform.FindChild("Ingame_Element_Bomb_Particles");
		if (bombParticles != null) {
			// For the bomb effect, emission is disabled on the nested particle system, and then
			// the parent holder object is destroyed.
			bombParticles.FindChild("Ingame_Element_Bomb_Particle_System").particleSystem.enableEmission = false;
			Destroy(bombParticles.gameObject);
		}
		Transform fuseParticles = gameObject.transform.FindChild("Ingame_Element_Fuse_Particles");
		if (fuseParticles != null) {
			fuseParticles.particleSystem.enableEmission = false;
			Destroy(fuseParticles.gameObject);
		}
		Transform coreParticles = gameObject.transform.FindChild("Ingame_Element_Core_Particles");
		if (coreParticles != null) {
			coreParticles.particleSystem.enableEmission = false;
			Destroy(coreParticles.gameObject);
		}
		// Finally start playing the animation
		m_IsStillAlive = false;
		m_DieTime = Time.time;
	}

	/// <summary>
	/// Removes the element without the particle effects or the keep-alive delay used by Explode.
	/// </summary>
	public void StopExisting() {
		gameObject.renderer.enabled = false;
		m_IsStillAlive = false;
		Destroy (gameObject);
	}

	public void MakeCopyFrom(IngameElement otherElem) {
		// Only the element type is copied; position, animation state and the sprite button
		// reference are left as they are.
		SetElementType(otherElem.GetElementType());
	}

	public IngameElement Clone() {
		// MemberwiseClone gives a shallow field-by-field copy, so m_SpriteButton in the copy
		// refers to the same component as in this element.
		return (IngameElement)MemberwiseClone();
	}
}
