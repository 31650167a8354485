/*
 * Makes a scene object interactable for the player script. Its integer type is mapped to a string
 * key, which the player's switch uses to decide the effect of pressing E. presence is called as
 * the player enters and leaves the object's trigger; it plays a sound for some types and shows or
 * hides an optional bubble whose two sprites depend on feito.
 */
using UnityEngine;

public class Itens : MonoBehaviour
{
    public int type;
    public GameObject pensamento;
    public SpriteRenderer pedido, feliz;
    /// <summary>
    /// The player script sets feito to true once this object's task is met; from then on presence
    /// shows feliz instead of pedido.
    /// </summary>
    public bool feito;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Types 1 to 17 each map to one key. Any other value returns an empty string, which matches no
    /// case in the caller's switch, so pressing E does nothing.
    /// </summary>
    public string Interact() {
        switch (type)
        {
            case 1:
                return "regador";
            case 2:
                return "planta1";
            case 3:
                return "planta2";
            case 4:
                return "planta3";
            case 5:
                return "pia";
            case 6:
                return "casaSaida";
            case 7:
                return "ruaSaida";
            case 8:
                return "bolinha";
            case 9:
                return "gato";
            case 10:
                return "criança";
            case 11:
                return "vendedor";
            case 12:
                return "cachorro";
            case 13:
                return "colega";
            case 14:
                return "chefe";
            case 15:
                return "escritorioSaida";
            case 16:
                return "voltandoCasa";
            case 17:
                return "namorada";
            default:
                return "";
        }
    }

    /// <summary>
    /// Only on entry do types 2, 3, 4 and 9 play this object's AudioSource, so those objects need
    /// one attached.
    /// </summary>
    public void presence(bool appear) {
        if (appear) {
            switch (type)
            {
                case 2:
                    GetComponent<AudioSource>().Play();
                    break;
                case 3:
                    GetComponent<AudioSource>().Play();
                    break;
                case 4:
                    GetComponent<AudioSource>().Play();
                    break;
                case 9:
                    GetComponent<AudioSource>().Play();
                    break;
            }
        }
        // If there is no bubble object, nothing else happens. The sprite choice also runs on exit,
        // just before the bubble is hidden.
        if (pensamento != null) {
            if (!feito) {
                pedido.enabled = true;
                feliz.enabled = false;
            }
            else {
                pedido.enabled = false;
                feliz.enabled = true;
            }
            pensamento.SetActive(appear);
        }
    }
}
