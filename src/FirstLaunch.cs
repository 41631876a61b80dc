/*
 * Awake writes 0 to the PlayerPrefs key Locked0 and, while Locked4 is 1 or absent, sets the
 * current character to m_defaultCharacter.
 */
using UnityEngine;

public class FirstLaunch : MonoBehaviour
{

    public Character.eCharacterType m_defaultCharacter = Character.eCharacterType.Cow;

    // Use this for initialization
    void Awake ()
    {
        PlayerPrefs.SetInt( "Locked" + 0, 0 );

        if ( PlayerPrefs.GetInt( "Locked" + 4, 1 ) == 1 )
        {
            GameManager.Instance.CurrentCharacter = m_defaultCharacter;
        }
    }

    void UnlockAllLevels()
    {
        // Clears 30 keys, Locked0 through Locked29.
        for ( int i = 0; i <= 29; i++ )
        {
            PlayerPrefs.SetInt( "Locked" + i, 0 );
        }
    }
}
