using UnityEngine;

/// <summary>
/// Plays a game sound when the button it sits on is clicked.
/// </summary>
public class UIPlaySoundEx : MonoBehaviour
{
    public BallGameDefine.SoundName m_Sound = BallGameDefine.SoundName.UI_Click;

    void OnClick()
    {
        Game.Audio.PlaySound(m_Sound);
    }
}
