/*
 * Turns the first touch, or the left mouse button, into touched, dragged and released calls on
 * this chip's ChampionController. Input over UI elements is ignored. The dragging flag ensures
 * only the chip that received the press gets the drag and release calls. The chip's material is
 * loaded from Resources according to its champion's job name.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ChipController : MonoBehaviour {
	public Transform TextHolder;

	private Collider chipCollider;
	
	private Renderer mRenderer;

	/// <summary>
	/// Set only when the press ray hit this chip's own collider.
	/// </summary>
	private bool dragging;

	public ChampionController ChampionController { get; set; }

	public void RefreshMaterial() {
		// Has no effect until the renderer is cached by Start or SetChampion.
		if (mRenderer != null)
		{
			mRenderer.material = MaterialForJobName(ChampionController.Champion.CurrentJob.UntranslatedJobName);
		}
	}
		
	public void SetChampion(Champion champion) {
		if (mRenderer == null) {
			mRenderer = GetComponent<Renderer>();
		}
		mRenderer.material = MaterialForJobName(champion.CurrentJob.UntranslatedJobName);
	}
	
	private Material MaterialForJobName(string jobName) {
		// Each known job name loads its own material, and any other name throws.
		switch (jobName) {
			case "Brawler":
				return Resources.Load<Material>("BrawlerMaterial");
			case "Wizard":
				return Resources.Load<Material>("WizardMaterial");
			case "Knight":
				return Resources.Load<Material>("KnightMaterial");
			case "Thief":
				return Resources.Load<Material>("ThiefMaterial");
			default:
				throw new MissingReferenceException("No material defined for job " + jobName);
		}
	}
	
	// Use this for initialization
	void Start () {
		mRenderer = GetComponent<Renderer>();
		// Covers a controller assigned before Start, when RefreshMaterial could not yet act.
		if (ChampionController != null) {
			mRenderer.material = MaterialForJobName(ChampionController.Champion.CurrentJob.UntranslatedJobName);
		}
		chipCollider = GetComponent<Collider>();
	}

	void OnDestroy()
	{
		ChampionController = null;
	}
	
	// Update is called once per frame
	void Update () {
		
		if (ChampionController != null)
		{
			if (Input.touchSupported)
			{
				// Disable battle interaction if someone selects the pause button for instance
				if (EventSystem.current.IsPointerOverGameObject(0))
				{
					return;
				} 
				
				if (Input.touchCount > 0)
				{
					Touch touch = Input.GetTouch(0);
					
					switch (touch.phase)
					{
					case TouchPhase.Began:
						Ray ray = Camera.main.ScreenPointToRay(touch.position);
						var hit = new RaycastHit();
			
						if (Physics.Raycast(ray, out hit) && hit.collider.Equals(chipCollider))
						{
							ChampionController.OnChampionChipTouched();
							dragging = true;
						}
						break;
					
					case TouchPhase.Moved:
						if (dragging)
						{
							ChampionController.OnChampionDragged();
						}
						break;
					
					case TouchPhase.Ended:
					case TouchPhase.Canceled:
						if (dragging) {
							ChampionController.OnChampionReleased();
							dragging = false;
						}
						break;
					}
				}
			}
			else
			{
			
				// Disable battle interaction if someone selects the pause button for instance
				if (EventSystem.current.IsPointerOverGameObject())
				{
					return;
				} 
				
				if (Input.GetMouseButtonDown(0)) {
					Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
					var hit = new RaycastHit();
				
					if (Physics.Raycast(ray, out hit) && hit.collider.Equals(chipCollider)) {
						ChampionController.OnChampionChipTouched();
						dragging = true;
					}
					
				} else if (Input.GetMouseButtonUp(0)) {
					// Button-up is checked before button-held, so the release frame does not also
					// trigger a drag.
					if (dragging) {
						ChampionController.OnChampionReleased();
						dragging = false;
					}
				} else if (Input.GetMouseButton(0)) {
					if (dragging) {
						ChampionController.OnChampionDragged();
					}
				}
			}
		}
	}
}
