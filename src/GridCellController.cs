/*
 * Drives one grid cell's highlight animation from pointer input every frame. The cell's logical
 * Position sets where it sits locally. A ray cast from the first touch, or from the mouse while
 * the left button is held, tells whether the pointer is over this cell's collider. The shared
 * ChampionController.currentlyDraggedChampion then decides which animator bools are set, and cells
 * marked IsOccupied always show as occupied.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class GridCellController : MonoBehaviour {

	public Animator GridCellAnimator;
	private BoxCollider myCollider;
	private Transform myTransform;

	public bool IsOccupied;

	/// <summary>
	/// Setting Position also moves the cell by 1.15 local units per step, X to the right and Y
	/// downward, keeping z: (3,1) lands at (3.45, -1.15, z). It uses myTransform, which Awake
	/// caches, so it must be assigned after Awake has run.
	/// </summary>
	private Position _position;
	public Position Position {
		get {
			return _position;
		}
		set {
			_position = value;
			Vector3 newPosition =  new Vector3(value.X * 1.15f,value.Y * -1.15f,myTransform.localPosition.z);
			myTransform.localPosition = newPosition;
		}
	}

	void Awake () {
		this.myTransform = transform;
		myCollider = this.GetComponent<BoxCollider>();
	}

	// Update is called once per frame
	void Update () {
		if(!IsOccupied) {
			if(Input.touchSupported){
				if(Input.touchCount>0){
					// RaycastAll returns every hit along the ray, so this cell is found even when
					// other colliders lie in front of it.
					Ray ray = Camera.main.ScreenPointToRay (Input.GetTouch(0).position);
					RaycastHit[] hits = Physics.RaycastAll(ray);
					
					bool isHovering = false;
					foreach (RaycastHit hit in hits) {
						if(hit.collider.Equals(myCollider)){ isHovering = true;}
					}
					
					if(ChampionController.currentlyDraggedChampion!=null) {
						// While a champion whose basic skill targets a single ally is dragged,
						// every cell off row 0 shows as occupied, and hover is shown only on row
						// 0.
						if(ChampionController.currentlyDraggedChampion.Champion.CurrentJob.Basic.Range==SkillRange.RangeSingleAlly && this.Position.Y!=0) {
							GridCellAnimator.SetBool("isOccupied", true);
						}
						else{
							GridCellAnimator.SetBool("isOccupied",false);
							GridCellAnimator.SetBool("isHovering",isHovering);	
						}
					}
					else {
						GridCellAnimator.SetBool("isOccupied",false);
					}
				}
				else {
					// With no touch, only the occupied flag is cleared; the last hover value stays
					// on the animator.
					GridCellAnimator.SetBool("isOccupied",false);
				}
			}
			else{
				// Without touch support, the mouse path repeats the touch logic but only while the
				// left button is held down.
				if(Input.GetMouseButton(0)){
					Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
					RaycastHit[] hits = Physics.RaycastAll(ray);
					
					bool isHovering = false;
					foreach (RaycastHit hit in hits) {
						if(hit.collider.Equals(myCollider)){ isHovering = true;}
					}
					
					if(ChampionController.currentlyDraggedChampion!=null) {
						if(ChampionController.currentlyDraggedChampion.Champion.CurrentJob.Basic.Range==SkillRange.RangeSingleAlly && this.Position.Y!=0) {
							GridCellAnimator.SetBool("isOccupied", true);
						}
						else{
							GridCellAnimator.SetBool("isOccupied",false);
							GridCellAnimator.SetBool("isHovering",isHovering);	
						}
					}
					else {
						GridCellAnimator.SetBool("isOccupied",false);
					}
				}
				else {
					GridCellAnimator.SetBool("isOccupied",false);
				}
			}
			
		}
		else {
			// Occupied cells skip all pointer checks and keep the occupied look.
			GridCellAnimator.SetBool("isOccupied",true);
		}
	}
	
}
