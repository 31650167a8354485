/*
 * Drives the player each frame. It moves the body along the horizontal axis, makes the camera
 * follow within bounds for the current area lugar, checks whether that area's tasks are all done,
 * and handles E presses on the touched item. The trigger handlers keep interact pointing at the
 * overlapped item. On E, the key from its Itens component selects a case that updates private
 * flags, inventory images and the area. Completed tasks start GrayscaleRoutine coroutines that
 * fade sprites from grey to colour through a shader float. The exits form a chain: casaSaida leads
 * to area 2, ruaSaida to 3, escritorioSaida back to 2 with voltando set, voltandoCasa to 1, and
 * namorada loads scene 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Jogador : MonoBehaviour
{
    public GameObject camera;

    private Rigidbody2D rb2d;

    private SpriteRenderer sprite;

    /// <summary>
    /// duration is the length in seconds of every fade started here.
    /// </summary>
    private float horizontalInput, duration = 1f;

    public float speed;

    /// <summary>
    /// p1 to p3, gato, vendedor, colega and chefe record finished tasks; the tem flags record items
    /// held. voltando is set by the escritorioSaida case and blocks several tasks and the area 1
    /// and 2 fades from then on.
    /// </summary>
    private bool p1, p2, p3, gato, vendedor, crianca, colega, chefe, voltando, temRegador, temRegadorAgua, temBolinha, temDesenho, temCachorro, temFlor;

    // Set when an area's fade starts, so it starts once and runs to the end.
    private bool casaColorida, ruaColorida, escritorioColorido;

    /// <summary>
    /// lugar is the current area, 1 to 3. It selects the camera bounds and which completion check
    /// runs in Update.
    /// </summary>
    private int lugar = 1;

    private SpriteRenderer currentRenderer;

    /// <summary>
    /// interact is the item currently overlapped, set and cleared by the trigger handlers. Several
    /// cases destroy it.
    /// </summary>
    public GameObject interact;

    public SpriteRenderer tv, mesa, lixo, planta1, planta2, planta3, backgroundcasa, bolinhaGato, cachorro, cachorro2, backgroundrua, backgroundrua2, criancaSprite, fechado, backgroundescritorio, InteractIndicator, dog;

    public Image imgRegador, imgRegador2, imgBolinha, imgCachorro, imgBrinquedo, imgFlor, imgFlor2, imgDesenho, nsei;

    public AudioSource audioSource, camAudioSource;

    public AudioClip complete;

    public GameObject namorada, saidarua2, vendedorG, cachorroG;

    // Start is called before the first frame update
    void Start()
    {
        // Update uses both components every frame, so the player needs a Rigidbody2D and a
        // SpriteRenderer.
        rb2d = GetComponent<Rigidbody2D>();
        sprite = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        if (lugar == 1)
        {
            // Once all three plants are watered the home regains colour; the fade starts once, on
            // the first frame the flags hold, unless the player has already left the office.
            if (p1 && p2 && p3 && !voltando && !casaColorida)
            {
                casaColorida = true;
                imgRegador2.enabled = false;
                StartCoroutine(GrayscaleRoutine(duration, true, tv));
                StartCoroutine(GrayscaleRoutine(duration, true, mesa));
                StartCoroutine(GrayscaleRoutine(duration, true, lixo));
                StartCoroutine(GrayscaleRoutine(duration, true, backgroundcasa));
            }
            // The camera sits 2.2 units above the player, then x is clamped to 0..14 and y is kept
            // at or above -4. For example, a player at (20, -8) gives a camera at (14, -4).
            camera.transform.position = new Vector3(transform.position.x, transform.position.y + 2.2f, -10);
            if (camera.transform.position.x <= 0) {
                camera.transform.position = new Vector3(0, camera.transform.position.y, -10);
            }
            else if (camera.transform.position.x >= 14) {
                camera.transform.position = new Vector3(14, camera.transform.position.y, -10);
            }
            if (camera.transform.position.y <= -4){
                camera.transform.position = new Vector3(camera.transform.position.x, -4, -10);
            }
        }
        else if (lugar == 2)
        {
            // The area 2 fade needs both the gato and vendedor tasks and is not started once
            // voltando is set.
            if (gato && vendedor && !voltando && !ruaColorida)
            {
                ruaColorida = true;
                StartCoroutine(GrayscaleRoutine(duration, true, backgroundrua));
                StartCoroutine(GrayscaleRoutine(duration, true, backgroundrua2));
            }
            camera.transform.position = new Vector3(transform.position.x, transform.position.y + 2.2f, -10);
            // Area 2 clamps the camera's x to 32..58.
            if (camera.transform.position.x <= 32) {
                camera.transform.position = new Vector3(32, camera.transform.position.y, -10);
            }
            else if (camera.transform.position.x >= 58) {
                camera.transform.position = new Vector3(58, camera.transform.position.y, -10);
            }
            if (camera.transform.position.y <= -4){
                camera.transform.position = new Vector3(camera.transform.position.x, -4, -10);
            }
        }
        else if (lugar == 3)
        {
            // Area 3 needs colega and chefe. Setting escritorioColorido first makes the fade start
            // only once.
            if (colega && chefe && !escritorioColorido)
            {
                escritorioColorido = true;
                StartCoroutine(GrayscaleRoutine(duration, true, backgroundescritorio));
            }
            camera.transform.position = new Vector3(transform.position.x, transform.position.y + 2.2f, -10);
            // Area 3 clamps the camera's x to 77..81.
            if (camera.transform.position.x <= 77) {
                camera.transform.position = new Vector3(77, camera.transform.position.y, -10);
            }
            else if (camera.transform.position.x >= 81) {
                camera.transform.position = new Vector3(81, camera.transform.position.y, -10);
            }
            if (camera.transform.position.y <= -4){
                camera.transform.position = new Vector3(camera.transform.position.x, -4, -10);
            }
        }
        // GetAxis returns -1..1, so horizontal speed reaches at most speed either way. The
        // existing y velocity is kept, so only x follows the input.
        horizontalInput = Input.GetAxis("Horizontal");
        rb2d.velocity = new Vector2(horizontalInput * speed, rb2d.velocity.y);

        // At zero velocity the sprite keeps its last facing.
        if (rb2d.velocity.x < 0)
        {
            sprite.flipX = true;
        }else if (rb2d.velocity.x > 0)
        {
            sprite.flipX = false;
        }

        // E acts only while an item is overlapped.
        if (Input.GetKeyDown(KeyCode.E) && interact != null){
            string name = interact.GetComponent<Itens>().Interact();
            switch (name)
            {
                // The item is destroyed and its inventory image shown.
                case "regador":
                    temRegador = true;
                    imgRegador.enabled = true;
                    Destroy(interact);
                    break;
                case "planta1":
                    // Each plant needs temRegadorAgua from the pia case and counts only once.
                    // feito makes the plant's bubble switch on its next presence call.
                    if (temRegadorAgua && !p1 && !voltando){
                        p1 = true;
                        StartCoroutine(GrayscaleRoutine(duration, true, interact.GetComponent<SpriteRenderer>()));
                        interact.GetComponent<Itens>().feito = true;
                    }
                    break;
                case "planta2":
                    if (temRegadorAgua && !p2 && !voltando){
                        p2 = true;
                        StartCoroutine(GrayscaleRoutine(duration, true, interact.GetComponent<SpriteRenderer>()));
                         interact.GetComponent<Itens>().feito = true;
                    }
                    break;
                case "planta3":
                    if (temRegadorAgua && !p3 && !voltando){
                        p3 = true;
                        StartCoroutine(GrayscaleRoutine(duration, true, interact.GetComponent<SpriteRenderer>()));
                        interact.GetComponent<Itens>().feito = true;
                    }
                    break;
                case "pia":
                    // The pia case needs temRegador first and can succeed only once; it swaps
                    // imgRegador for imgRegador2.
                    if (temRegador && !temRegadorAgua){
                        imgRegador.enabled = false;
                        imgRegador2.enabled = true;
                        temRegadorAgua = true;
                        Destroy(interact);
                    }
                    break;
                // Destroying the exit prevents it from being used again. The player is placed at x
                // 25 in area 2.
                case "casaSaida":
                    Destroy(interact);
                    lugar = 2;
                    gameObject.transform.position = new Vector2(25, -2.1f);
                    break;
                case "ruaSaida":
                    Destroy(interact);
                    lugar = 3;
                    gameObject.transform.position = new Vector2(69, -2.1f);
                    // Entering area 3 hides the dog and imgCachorro, whatever temCachorro holds.
                    dog.enabled = false;
                    imgCachorro.enabled = false;
                    break;
                case "bolinha":
                    Destroy(interact);
                    imgBolinha.enabled = true;
                    temBolinha = true;
                    break;
                case "gato":
                    // The gato case needs temBolinha; it hides imgBolinha and shows bolinhaGato.
                    if (temBolinha && !voltando){
                        StartCoroutine(GrayscaleRoutine(duration, true, interact.GetComponent<SpriteRenderer>()));
                        interact.GetComponent<Itens>().feito = true;
                        imgBolinha.enabled = false;
                        bolinhaGato.enabled = true;
                        gato = true;
                    }
                    break;
                case "criança":
                    // The criança case gives temDesenho once, and only before voltando.
                    if (!temDesenho && !voltando){
                        temDesenho = true;
                        imgDesenho.enabled = true;
                    }
                    break;
                case "vendedor":
                    // The vendedor case needs temCachorro from the cachorro case. It trades that
                    // for temFlor, hides the carried dog and shows cachorro2.
                    if (temCachorro){
                        StartCoroutine(GrayscaleRoutine(duration, true, interact.GetComponent<SpriteRenderer>()));
                        interact.GetComponent<Itens>().feito = true;
                        temCachorro = false;
                        imgCachorro.enabled = false;
                        dog.enabled = false;
                        cachorro2.enabled = true;
                        temFlor = true;
                        imgFlor.enabled = true;
                        vendedor = true;
                    }
                    break;
                case "cachorro":
                    temCachorro = true;
                    imgCachorro.enabled = true;
                    dog.enabled = true;
                    Destroy(interact);
                    break;
                case "colega":
                    // The colega case needs temDesenho and also fades criancaSprite.
                    if (temDesenho){
                        StartCoroutine(GrayscaleRoutine(duration, true, interact.GetComponent<SpriteRenderer>()));
                        StartCoroutine(GrayscaleRoutine(duration, true, criancaSprite));
                        interact.GetComponent<Itens>().feito = true;
                        imgDesenho.enabled = false;
                        colega = true;
                    }
                    break;
                case "chefe":
                    // The chefe case needs temFlor from the vendedor case.
                    if (temFlor){
                        StartCoroutine(GrayscaleRoutine(duration, true, interact.GetComponent<SpriteRenderer>()));
                        interact.GetComponent<Itens>().feito = true;
                        imgFlor.enabled = false;
                        chefe = true;
                    }
                    break;
                case "escritorioSaida":
                    // voltando is never cleared in this code. If the vendedor task was not done,
                    // fechado is shown and vendedorG is removed, along with cachorroG if it still
                    // exists. The player returns to area 2 at x 64.28.
                    voltando = true;
                    saidarua2.SetActive(true);
                    if (!vendedor){
                        fechado.enabled = true;
                        Destroy(vendedorG);
                        if (cachorroG != null){
                            Destroy(cachorroG);
                        }
                    }
                    lugar = 2;
                    gameObject.transform.position = new Vector2(64.28f, -2.1f);
                    break;
                case "voltandoCasa":
                    // namorada is activated here, so its item only becomes reachable on the way
                    // back to area 1.
                    namorada.SetActive(true);
                    lugar = 1;
                    gameObject.transform.position = new Vector2(21, -2.1f);
                    break;
                case "namorada":
                    // Loads the scene at build index 0.
                    SceneManager.LoadScene(0);
                    break;
            
                default:
                    break;
            }

        }
        
    }

    /// <summary>
    /// Only objects tagged item count. The latest one entered replaces interact and shows its
    /// bubble.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "item"){
            interact = collision.gameObject;
            InteractIndicator.enabled = true;
            interact.GetComponent<Itens>().presence(true);
        }
    }
    /// <summary>
    /// Leaving any item clears interact, even if another item still overlaps.
    /// </summary>
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "item"){
            InteractIndicator.enabled = false;
            if (interact != null){
                interact.GetComponent<Itens>().presence(false);
            }
            interact = null;
        }
    }

    /// <summary>
    /// Each frame sets amount = 1 - time/duration. With duration 1 and time 0.25, that gives 0.75,
    /// fading from grey toward colour.
    /// </summary>
    private IEnumerator GrayscaleRoutine(float duration, bool isGrayscale, SpriteRenderer spriteRenderer)
    {
        float time = 0;

        while (duration > time)
        {
            float step = Time.deltaTime;
            float percentage = time / duration;
            float amount = 1 - percentage;

            SetGrayScale(spriteRenderer, amount);
            
            time += step;

            yield return null;
        }

        // time usually overshoots duration on the last frame, so 0 is set explicitly to end fully
        // coloured.
        SetGrayScale(spriteRenderer, 0f);
    }

    private void SetGrayScale(SpriteRenderer spriteRenderer, float amount = 1f)
    {
        // Renderer.material gives this renderer its own material instance, so only this sprite
        // changes. The shader must expose _GrayscaleAmount.
        spriteRenderer.material.SetFloat("_GrayscaleAmount", amount);
    }

    private void PersonagemGrayScale(float num)
    {
        // Sets the same shader property on the player's own sprite material.
        sprite.material.SetFloat("_GrayscaleAmount", num);
    }
}
