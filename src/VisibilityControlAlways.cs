using UnityEngine;

/// <summary>
/// Class to control visibility to a vector object based on an attached component on the same game object.
/// </summary>
[AddComponentMenu("Vectrosity/VisibilityControlAlways")]

public class VisibilityControlAlways : MonoBehaviour {
	
	private RefInt m_objectNumber;
	private Vectrosity.VectorLine m_vectorLine;
	private bool m_destroyed = false;

	/// <summary>
	/// The RefInt for this object can be retrieved from this property.
	/// </summary>
	public RefInt objectNumber { get { return m_objectNumber; } } // Allows read-only
	
	/// <summary>
	/// Sets up this GameObject to hold the given VectorLine and draws it once.
	/// </summary>
	/// <param name="line">The VectorLine to assign to this GameObject</param>
	public void Setup (Vectrosity.VectorLine line) {
		// This must run before the draw call, because it creates m_objectNumber, whose index
		// DrawArrayLine2 then reads.
		VectorManager.VisibilitySetup (transform, line, out m_objectNumber); // This sets up the mesh/material and refInt
		VectorManager.DrawArrayLine2 (m_objectNumber.i);
		m_vectorLine = line;
	}

	void OnDestroy () {
		// Guards against a repeated OnDestroy so the visibility entry is removed and the line
		// destroyed only once.
		if (m_destroyed) return;
		m_destroyed = true;
		
		VectorManager.VisibilityRemove (m_objectNumber.i);
		Vectrosity.VectorLine.Destroy (ref m_vectorLine);
	}
}
