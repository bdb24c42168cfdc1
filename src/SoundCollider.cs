/*
 * Trigger volume for the player. When a collider whose object or children carry a GameId of type
 * Player enters, it switches the music and plays a sound effect. Either action is skipped when its
 * field is None.
 */
using UnityEngine;

public class SoundCollider : MonoBehaviour
{
    public Music.MusicNames TriggerMusic;
    public SoundFx.SoundName TriggerSoundFx;
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.GetComponentInChildren<GameId>() != null)
        {
            

            if (other.gameObject.GetComponentInChildren<GameId>().GameIdType == GameId.IdType.Player)
            {
                if (TriggerMusic != Music.MusicNames.None)
                {
                    Game.instance.music.SwitchToMusic(TriggerMusic);
                }
                if (TriggerSoundFx != SoundFx.SoundName.None)
                {
                    Game.instance.soundFx.PlaySoundFx(TriggerSoundFx);
                }               
            }
        }
    }
  
}
