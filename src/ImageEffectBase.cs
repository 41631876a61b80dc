using UnityEngine;

#pragma warning disable 0618
[RequireComponent (typeof(Camera))]
[AddComponentMenu("")]
public class ImageEffectBase : MonoBehaviour {
	public Shader shader;
	private Material m_Material;
		
	// Called when start
	protected void Start()
	{
		// Disable if we don't support image effects
		if (!SystemInfo.supportsImageEffects) {
			enabled = false;
			return;
		}
		// Disable the image effect if the shader can't
		// run on the users graphics card
		if (!shader || !shader.isSupported)
			enabled = false;
	}	
	
	protected Material material
	{
		get {
			// Built on first use and kept out of the scene and saves. OnDisable destroys it, so
			// re-enabling builds a fresh one.
			if (m_Material == null) {
				m_Material = new Material (shader);
				m_Material.hideFlags = HideFlags.HideAndDontSave;
			}
			return m_Material;
		}
	}	
		
	protected void OnDisable() {
		if(m_Material) {
			DestroyImmediate(m_Material);
		}
	}
}
