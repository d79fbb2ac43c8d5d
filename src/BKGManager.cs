/*
 * Styles the scene for the saved level at start. It picks the background colour, fog, tower and
 * water tints, a backdrop object, a scene rotation with its tap icon, a base object and ground
 * colours. Each choice wraps the zero-based level index around its own array.
 */
using UnityEngine;

public class BKGManager : MonoBehaviour {

	public Camera cam;

	public Material towerMaterial;
	public Material waterMaterial;

	public Color[] colors;
	public GameObject[] bkg;

	public Transform cenario;

	public GameObject[] bases;

	public float[] angle;

	public GameObject[] tapIcon;

	public Material groundMaterial;
	public Material groundMaterial2;
	
	public Color[] groundColors;


	void Start () {

		float ratio   = (float) Screen.width / (float) Screen.height;
		
		// Narrow screens such as 1080×2340, a ratio of about 0.46, get a field of view of 53.
		if(ratio < .54f)
			cam.fieldOfView = 53f;


		int fase = PlayerPrefs.GetInt("CurrentLevel", 1) - 1;

		int selection = fase;

		while(selection >= colors.Length)
		{
			selection -= colors.Length;	
		}
		
		// The clamp turns a negative fase, from a saved level of 0 or below, into 0.
		selection = Mathf.Clamp(selection, 0, colors.Length-1);
		
		cam.backgroundColor = colors[selection];

		// The tower takes the background colour blended 30% toward white.
		towerMaterial.color = Color.Lerp (colors[selection], Color.white, .3f);
		waterMaterial.SetColor("_color", colors[selection]);

		RenderSettings.fogColor = colors[selection];

		int selection2 = fase;
		
		while(selection2 >= bkg.Length)
		{
			selection2 -= bkg.Length;	
		}
		
		selection2 = Mathf.Clamp(selection2, 0, bkg.Length-1);
		
		bkg[selection2].SetActive(true);



		int selection3 = fase;
		
		while(selection3 >= angle.Length)
		{
			selection3 -= angle.Length;	
		}

		selection3 = Mathf.Clamp(selection3, 0, angle.Length - 1);

		cenario.rotation = Quaternion.Euler(new Vector3(0, angle[selection3],0));

		// tapIcon shares the angle index, so it needs at least as many entries as angle.
		NGUITools.SetActive(tapIcon[selection3], true);

		int selection4 = fase;
		
		while(selection4 >= bases.Length)
		{
			selection4 -= bases.Length;	
		}
		
		selection4 = Mathf.Clamp(selection4, 0, bases.Length-1);

		bases[selection4].SetActive(true);



		int selection5 = fase;
		
		while(selection5 >= groundColors.Length)
		{
			selection5 -= groundColors.Length;	
		}
		
		selection5 = Mathf.Clamp(selection5, 0, groundColors.Length - 1);
		
		groundMaterial.color = groundColors[selection5];
		groundMaterial2.color = groundColors[selection5];

	}
}
