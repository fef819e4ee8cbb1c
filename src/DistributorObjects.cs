/*
 * Builds a grid of level-select buttons at runtime. Copies of a template object are parented under
 * a fixed UI panel, and their label, star sprites, lock sprite and event listener are found by
 * child path and kept in a serialized list. Then each copy is placed in rows and columns.
 * InitializeMeshObjects must create before it lays out, because the layout step reads only what
 * the list holds. Positions are local to the panel, from a fixed 480-unit width starting at x
 * -240, y 180.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the references for one created button so other code can reach its parts without searching
/// the scene again.
/// </summary>
[System.Serializable]
public class ButtonProperties {
	[HideInInspector][SerializeField]private GameObject m_GObject;
	[HideInInspector][SerializeField]private UIEventListener m_Listener;
	[HideInInspector][SerializeField]private UILabel m_Label;
	[HideInInspector][SerializeField]private UISprite m_Star1;
	[HideInInspector][SerializeField]private UISprite m_Star2;
	[HideInInspector][SerializeField]private UISprite m_Star3;
	[HideInInspector][SerializeField]private UISprite m_Locking;

	public GameObject gObject{
		get{return m_GObject;}
		set { if (m_GObject != value) { m_GObject = value; }}
	}
	public UIEventListener listener{
		get{return m_Listener;}
		set { if (m_Listener != value) { m_Listener = value; }}
	}
	public UILabel label{
		get{return m_Label;}
		set { if (m_Label != value) { m_Label = value; }}
	}
	public UISprite star1{
		get{return m_Star1;}
			set { if (m_Star1 != value) { m_Star1 = value; }}
	}
	public UISprite star2{
		get{return m_Star2;}
			set { if (m_Star2 != value) { m_Star2 = value; }}
	}
	public UISprite star3{
		get{return m_Star3;}
			set { if (m_Star3 != value) { m_Star3 = value; }}
	}
	public UISprite locking{
		get{return m_Locking;}
			set { if (m_Locking != value) { m_Locking = value; }}
	}
}

public class DistributorObjects : MonoBehaviour 
{
	[HideInInspector][SerializeField]private GameObject m_MainObject;
	[HideInInspector][SerializeField]private int m_NumberOfMeshObjects = 9;
	/// <summary>
	/// Buttons per row. It also sets the spacing, because the width is divided by this value plus
	/// one.
	/// </summary>
	[HideInInspector][SerializeField]private int m_MaximumWidthObjects = 3;
	/// <summary>
	/// Only CreateMeshObjects fills this list, and nothing clears it. Each extra call of
	/// InitializeMeshObjects appends another set of buttons, and the layout places them all.
	/// </summary>
	[HideInInspector][SerializeField]private List<ButtonProperties> m_PropertiesObjects = new List<ButtonProperties>();

	private int screenWidth  = 480;
	private int axisXMesh = -240;
	private int axisYMesh = 180;

	//Propriedades
	public GameObject mainObject{
		get{return m_MainObject;}
		set { if (m_MainObject != value) { m_MainObject = value; }}
	}
	public int numberOfMeshObjects{
		get{return m_NumberOfMeshObjects;}
		set { if (m_NumberOfMeshObjects != value) { m_NumberOfMeshObjects = value; }}
	}
	public int maximumWidthObjects{
		get{return m_MaximumWidthObjects;}
			set { if (m_MaximumWidthObjects != value) { m_MaximumWidthObjects = value; }}
	}
	public List<ButtonProperties> propertiesObjects{
		get{return m_PropertiesObjects;}
	}

	public void InitializeMeshObjects(){
		CreateMeshObjects();
		DistributingObjects();
	}

	//Criando objetos dinamicamente
	private void CreateMeshObjects(){
		for(int x=0; x < m_NumberOfMeshObjects; x++){
			GameObject newObject = (GameObject)Object.Instantiate(m_MainObject);
			newObject.name = "Button - Level "+(x+1);
			newObject.transform.parent = GameObject.Find("UI Root (2D)/Camera/Anchor/Panel").transform;
			newObject.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f);
			
			ButtonProperties newProperties = new ButtonProperties();
			newProperties.gObject = newObject;
			newProperties.listener = newObject.GetComponent<UIEventListener>();
			// These lookups work only after the reparenting above, because they search the full
			// panel path that includes the new name. The template needs children with exactly
			// these names.
			newProperties.label = GameObject.Find("UI Root (2D)/Camera/Anchor/Panel/"+newObject.name+"/Label - Level").GetComponent<UILabel>();
			newProperties.star1 = GameObject.Find("UI Root (2D)/Camera/Anchor/Panel/"+newObject.name+"/Sprite - Star 1").GetComponent<UISprite>();
			newProperties.star2 = GameObject.Find("UI Root (2D)/Camera/Anchor/Panel/"+newObject.name+"/Sprite - Star 2").GetComponent<UISprite>();
			newProperties.star3 = GameObject.Find("UI Root (2D)/Camera/Anchor/Panel/"+newObject.name+"/Sprite - Star 3").GetComponent<UISprite>();
			newProperties.locking = GameObject.Find("UI Root (2D)/Camera/Anchor/Panel/"+newObject.name+"/Sprite - Lock").GetComponent<UISprite>();
			m_PropertiesObjects.Add(newProperties);
		}
	}

	//DistribuindoObjetos na tela
	private void DistributingObjects(){
		// This is integer division. With 3 per row, 480 / 4 = 120 units, used as both the column
		// step and the row step. With 6 per row, 480 / 7 truncates to 68.
		float screenWidthPerObjects = screenWidth/(m_MaximumWidthObjects+1);
		Debug.Log (screenWidthPerObjects);

		int incrementY = 0;
		int incrementX = 0;
		
		for(int a =0; a < m_PropertiesObjects.Count; a++){
			Vector3 position = Vector3.zero;
			
			// A new row starts when the index reaches a multiple of the row length. With 3 per
			// row, indices 3 and 6 move to rows 1 and 2.
			if((incrementY == 0 && a == m_MaximumWidthObjects) || (incrementY > 0 && a == m_MaximumWidthObjects*(incrementY+1))){
				incrementX = 0;
				incrementY++;
			}
			incrementX++;
			
			// The column counter starts at 1. With a step of 120, the first row lands at x -120,
			// 0, 120, and the rows sit at y 180, 60, -60.
			position.x = axisXMesh+(screenWidthPerObjects*incrementX);
			position.y = axisYMesh-(screenWidthPerObjects*incrementY);
			
			m_PropertiesObjects[a].gObject.transform.localPosition = position;
		}
	}
}
