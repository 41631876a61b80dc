/*
 * Runs the character shop display. Awake saves each model's position. OnPageReach shows only the
 * model for the page and puts every model back in place. OnBuyButton sets the current character,
 * plays its animation and updates the GUI. After 1.5 seconds ChangeAnimBack stops the animation
 * and goes back.
 */
using UnityEngine;

public class Shop : MonoBehaviour
{
	// Characters must be stored in the eCharacterType order

	public Transform[] m_characters;
	private Vector3[] m_charactersOrigPos;
	public Transform m_platform;

	// Use this for initialization
	void Awake ()
	{
		m_charactersOrigPos = new Vector3[m_characters.Length];

		for (int i = 0; i < m_characters.Length; ++i)
		{
			m_charactersOrigPos[i] = m_characters[i].position;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void HideAll()
	{
		for (int i = 0; i < m_characters.Length; ++i)
		{
			m_characters[i].gameObject.SetActive(false);
		}
		m_platform.gameObject.SetActive(false);
	}

	public void OnBuyButton(int index)
	{
		// index is cast straight to the enum and also used as the array index, so both must match.
		GameManager.Instance.CurrentCharacter = (Character.eCharacterType)index;

		m_characters[index].GetComponent<Animator>().SetInteger("State", 1);

		// The delayed call reads CurrentCharacter again, so it resets whichever character is
		// current at that moment.
		Invoke("ChangeAnimBack",1.5f);

		GameManager.Instance.m_guiLevel.ShowCurrentChar();
	}

	void ChangeAnimBack()
	{
		m_characters[(int)GameManager.Instance.CurrentCharacter].GetComponent<Animator>().SetInteger("State", 0);
		GameManager.Instance.m_guiManager.OnBackPressed();
	}

	public void OnPageReach(int index, int index2)
	{
		m_platform.gameObject.SetActive(true);
		for (int i = 0; i < m_characters.Length; ++i)
		{
			m_characters[i].gameObject.SetActive(false);
		}

		// Only index2 decides which model is shown.
		m_characters[index2].gameObject.SetActive(true);

		// All positions are restored, because the animations may have moved the models.
		if (this.m_charactersOrigPos != null)
		{
			for (int i = 0; i < this.m_charactersOrigPos.Length; i++)
			{
				this.m_characters[i].position = this.m_charactersOrigPos[i];
			}
		}
	}
}
