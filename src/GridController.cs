/*
 * Builds a grid of cells at startup and later marks the cells that champions stand on.
 * UpdateGridState matches each champion's Position to a cell, marks that cell occupied, stores it
 * on the champion, and then sets the champion to Orderable.
 */
using UnityEngine;
using System.Collections.Generic;

public class GridController : MonoBehaviour {

	public GameObject GridCellPrefab;
	private List<GridCellController> children;

	// Use this for initialization
	void Awake () {
		children = new List<GridCellController>();
		Transform myTransform = transform;
		// i is the row (Y) and j the column (X), giving ten cells from (0,0) to (4,1).
		for(int i=0;i<2;i++) {
			for (int j=0;j<5;j++) {
				GameObject gridCell = Instantiate(GridCellPrefab);
				GridCellController gridCellController = gridCell.GetComponent<GridCellController>();
				gridCellController.transform.SetParent(myTransform);
				gridCellController.Position = new Position(j,i);
				children.Add(gridCellController);
			}
		}
	}

	public void UpdateGridState(List<ChampionController> champions) {
		foreach (ChampionController championController in champions) {
			foreach (GridCellController gridCell in children) {
				if(gridCell.Position.Equals(championController.Position)) {
					gridCell.IsOccupied = true;
					championController.GridCell = gridCell;
					// Stops at the first matching cell; a champion with no matching cell still
					// becomes Orderable.
					break;
				}
			}
			
			championController.ChangeStatus(ChampionStatus.Orderable);
		}
	}
	
}
