using UnityEngine;

public class RotatableGuiItem : MonoBehaviour
{
	
    	/** 
    	* Sets the size of the image.
    	* This is the areal that the image is contained in and will be scaled.
    	*/
    	public Vector2 size = new Vector2(128, 128);
    	
    	/** 
    	* Sets the position of the image.
    	*/
    	public Vector2 pos = new Vector2(0, 0);
    	
    	/** 
    	* The texture for the 2d image
    	*/
    	public Texture2D texture;
    	
    	/** 
    	* How much should we rotate the image?
    	* This is in degrees.
    	*/
    	public float angle;
    	
    	// Private script things
    	private Rect rect;
    	private Vector2 pivot;
    	private bool updated = false;
    	
    	// Used for Start method
    	void Start()
    	{
    		/** 
    		* Used to update the settings of this GUI element.
    		* Useful if you need the texture to be updated within runtime.
    		*/
    		UpdateSettings();
    	}
    	
    	/** 
    	* Force the component to fetch the size of the GUI.
    	* Useful if you don't want to call OnGUI.
    	*/
    	public void ForceUpdate()
    	{
    		// Start does not set the flag, so the first ForceUpdate recomputes once more. After
    		// that, changes to pos or size are not picked up.
    		if(!updated)
    		{
    			UpdateSettings();
    			updated = true;
    		}
    	}
    	
    	/** 
    	* Resets the size and it's positions.
    	*/
    	private void UpdateSettings()
    	{
    		// The rect is centered on pos, so pos (100, 50) with size 128 starts at (36, -14), and
    		// the pivot equals pos.
    		rect = new Rect(pos.x - (size.x / 2), pos.y - (size.y / 2), size.x ,size.y);
    		pivot = new Vector2((rect.xMin + rect.width * 0.5f), (rect.yMin + rect.height * 0.5f));
    	}
    	
    	/** 
    	* Update the rotated gui image.
    	* The previous GUI matrix is restored after drawing.
    	*/
    	public void Draw()
    	{
		    Matrix4x4 matrix = GUI.matrix;
		    // RotateAroundPivot changes GUI.matrix, which is why the saved one is put back: later
		    // GUI drawing would otherwise stay rotated. Call Draw from OnGUI.
		    GUIUtility.RotateAroundPivot(angle, pivot);
		    GUI.DrawTexture(rect, texture);
		    GUI.matrix = matrix;
    	}
}
