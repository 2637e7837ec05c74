/*
 * Applies a SharedData record to the avatar: overall scale, which hair and facial hair objects are
 * active, shirt and pants textures, shirt and hair colours, and body-shape blend weights. Set is
 * the single entry point and calls the individual setters in turn. The body shapes come from
 * splitting body type, food love, experience and the unicorn value into triangular weights, each
 * paired with a thin and a fat shape.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TorriRio {
public class PlayerCustomization : MonoBehaviour {
	// Each of these corresponds to one value in SharedData.

	[SerializeField]
	private Transform rootScaler;
	[SerializeField]
	private List<GameObject> hairStyles = new List<GameObject>();
	
	[SerializeField]
	private List<PlayerCustomizationWidget.IconElement> shirtLogos = new List<PlayerCustomizationWidget.IconElement>();

	[SerializeField]
	private List<PlayerCustomizationWidget.IconElement> pantsPatterns = new List<PlayerCustomizationWidget.IconElement>();

	[SerializeField]
	private List<GameObject> facialHairStyles = new List<GameObject>();
	
	[SerializeField]
	private SkinnedMeshRenderer blendShapedMesh;
	[SerializeField]
	private int shirtMaterialIndex = 1;
	[SerializeField]
	private int pantsMaterialIndex = 2;
	[SerializeField]
	private int skinMaterialIndex = 0;

	[SerializeField]
	private MeshRenderer[] hairRenderers = new MeshRenderer[0];

	public float scenePoints = 1f;

	Material pantsMaterial {
		get { return blendShapedMesh.materials [pantsMaterialIndex]; }
	}

	Material skinMaterial {
		get { return blendShapedMesh.materials [skinMaterialIndex]; }
	}

	Material shirtMaterial {
		get { return blendShapedMesh.materials [shirtMaterialIndex]; }
	}

	IEnumerable<Material> hairMaterials {
		get {
			foreach (var hair in hairRenderers) {
				foreach (var mat in hair.materials) {
					yield return mat;
				}
			}
		}
	}

	/// <summary>
	/// Activates only the entry at index i, so an out-of-range index hides every style; null
	/// entries are skipped.
	/// </summary>
	public void SetHairStyle(int i)
	{
		for (int j = 0; j < hairStyles.Count; j++) {
			if (hairStyles [j] != null) {
				hairStyles[j].SetActive (j == i);
			}
		}
	}

	public void SetShirtTexture(int i) {
		int sanitizedIndex = i;
		// An index out of range or with no icon falls back to entry 1, which therefore must hold
		// an icon.
		if (i < 0 || i >= shirtLogos.Count || shirtLogos[i].icon == null) {
			sanitizedIndex = 1;
		}
		shirtMaterial.SetTexture ("_DetailAlbedoMap", shirtLogos [sanitizedIndex].icon.texture);
	}

	public void SetPantsTexture(int i)
	{
		pantsMaterial.mainTexture = pantsPatterns[i].icon.texture;
	}

	public void SetFacialHairStyle(int i)
	{
		for (int j = 0; j < facialHairStyles.Count; j++) {
			if (facialHairStyles [j] != null) {
				facialHairStyles[j].SetActive (j == i);
			}
		}

	}

	public void Set(SharedData data)
	{
		// Scene points visuals
		rootScaler.localScale = Vector3.one * Mathf.Lerp(0.85f, 1.05f, data.scenePoints);
		scenePoints = data.scenePoints;

		// Hair style
		SetHairStyle(data.hairStyle);

		// Clothing textures
		SetShirtTexture(data.shirtLogo);
		SetPantsTexture(data.partyPants);
		SetFacialHairStyle(data.facialHair);

		var shirtColor = data.shirtColor;
		// Forces the shirt to be fully opaque whatever alpha was sent.
		if (shirtColor.a < 1) shirtColor.a = 1;
		shirtMaterial.color = shirtColor;

		shirtMaterial.SetFloat ("_Cutoff", data.shirtLength);
		
		// Hair color
		foreach(var hair in hairMaterials) {
			hair.color = data.hairColor * 1.5f;
		}

		// Squaring softens low values, e.g. bodyType 0.5 gives fat 0.25 and weight 0.75, which
		// become 25 and 75 after scaling by 100.
		float fat = data.bodyType;
		// BMI is not linear. Do something sensible.
		fat *= fat;

		// Deal with eating habits 
		float eating = data.foodLover * 3;

		// Deal with sleeping habits
		float sleeping = data.experience;

		// Deal with gender
		float gender = data.unicorn;

		float weight = (1-fat);

		float anorexic = Mathf.Clamp01(1 - eating);
		float average = Mathf.Clamp01(1 - Mathf.Abs(eating - 1));
		float foodLover = Mathf.Clamp01(1 - Mathf.Abs(eating - 2));
		float chonky = Mathf.Clamp01(1 - Mathf.Abs(eating - 3));

		// insomnia fades from 1 at 0 to 0 at 0.5 and goodSleeper rises from 0 at 0.5 to 1 at 1, so
		// a value of 0.5 uses neither.
		float insomnia = Mathf.Clamp01(1 - sleeping*2);
		float goodSleeper = Mathf.Clamp01(sleeping*2 - 1);
		
		// The male shape takes a share of the average shape, e.g. average 1 with gender 1 moves
		// everything to male and leaves average at 0.
		float male = gender * average;
		average *= (1 - male);

		fat *= 100;
		weight *= 100;

		// OOOOOF, this is a mess
		blendShapedMesh.SetBlendShapeWeight (5, (weight) * anorexic);
		blendShapedMesh.SetBlendShapeWeight (13, (weight) * average);
		blendShapedMesh.SetBlendShapeWeight (1, (weight) * foodLover);
		blendShapedMesh.SetBlendShapeWeight (2, (weight) * chonky);

		blendShapedMesh.SetBlendShapeWeight (0, (weight) * insomnia);
		blendShapedMesh.SetBlendShapeWeight (4, (weight) * goodSleeper);
		
		blendShapedMesh.SetBlendShapeWeight (3, (weight) * male);

		blendShapedMesh.SetBlendShapeWeight (11, (fat) * anorexic);
		blendShapedMesh.SetBlendShapeWeight (12, (fat) * average);
		blendShapedMesh.SetBlendShapeWeight (9, (fat) * foodLover);
		blendShapedMesh.SetBlendShapeWeight (7, (fat) * chonky);

		blendShapedMesh.SetBlendShapeWeight (6, (fat) * insomnia);
		blendShapedMesh.SetBlendShapeWeight (10, (fat) * goodSleeper);
		
		blendShapedMesh.SetBlendShapeWeight (8, (fat) * male);
	}
}
}
