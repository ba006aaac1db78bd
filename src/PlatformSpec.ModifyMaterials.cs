using UnityEngine;

public partial class PlatformSpec {

	//-------------------------------------------------------------------------
	/// <summary>
	/// Gives the listed transparent and cutout materials their named shaders.
	/// </summary>
	private void ModifyMaterialShaders()
	{
		Shader transparent = Shader.Find(TransparentShader);
		for (int i = 0; i < TransparentMaterials.Length; i++)
			TransparentMaterials[i].shader = transparent;

		Shader cutout = Shader.Find(CutoutShader);
		for (int i = 0; i < CutoutMaterials.Length; i++)
			CutoutMaterials[i].shader = cutout;
	}

}
