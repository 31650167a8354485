/*
 * Runs the game's scripts as a console program: the top-level loop prints the menu, then passes
 * each input line to Executar and prints what it returns, until a quit or the end of input. Abrir
 * registers two scene builders with the SceneManager and opens the menu. The game scene is built
 * in code: it wires the Jogador's fields, creates seventeen Itens objects and records every sprite
 * and icon in vistos. Executar turns each command into menu method calls, axis values, key presses
 * or trigger contacts, and runs frames through Quadros. Mostrar then reports the player, the
 * camera, the visible parts from vistos and the sounds that command played. All state is static
 * and is reset when a scene opens.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

Console.WriteLine(Partida.Abrir());
// quitRequested is checked before each read, so the loop stops right after the command that quit,
// as well as at the end of input.
for (string linha; !Application.quitRequested && (linha = Console.ReadLine()) != null;)
    Console.WriteLine(Partida.Executar(linha));

/// <summary>
/// Does the engine's part: builds the two scenes in code, runs frames, turns typed commands into
/// input and trigger contacts, and tells what the player would see after each.
/// </summary>
public static class Partida
{
    /// <summary>
    /// Colorir sets this material float to 1, and Mostrar prints it as name=value for every sprite
    /// whose material holds it.
    /// </summary>
    const string Cinza = "_GrayscaleAmount";
    /// <summary>
    /// Each scene builder sets this: 0 while the menu is open, 1 for the game. Executar and Mostrar
    /// branch on it.
    /// </summary>
    static int cena;
    static Menu menu;
    public static Jogador jogador;
    /// <summary>The item whose trigger the player stands in.</summary>
    static GameObject dentro;
    /// <summary>
    /// Keyed by the name Interact returned, so tocar can find its target by name; a repeated name
    /// keeps the last object.
    /// </summary>
    static readonly Dictionary<string, GameObject> itens = new Dictionary<string, GameObject>();
    /// <summary>Every sprite and icon the player could see, in the order they are shown.</summary>
    static readonly List<(string nome, Behaviour parte)> vistos = new List<(string, Behaviour)>();

    public static string Abrir()
    {
        Application.quitRequested = false;
        // Index 0 builds the menu and index 1 the game. LoadScene is called outside a frame here,
        // so the menu opens before Mostrar reads it.
        SceneManager.scenes = new Action[] { CenaMenu, CenaJogo };
        SceneManager.LoadScene(0);
        return Mostrar();
    }

    static void CenaMenu()
    {
        cena = 0;
        dentro = null;
        menu = new GameObject("Menu").AddComponent<Menu>();
        menu.panel1 = new GameObject("panel1");
        menu.panel2 = new GameObject("panel2");
        menu.panel2.SetActive(false);
    }

    static void CenaJogo()
    {
        cena = 1;
        // CloseScene has destroyed the old trigger. Clearing dentro keeps Quadros from sending its
        // exit to the new player.
        dentro = null;
        // CloseScene destroys objects but leaves these lists alone, so they are emptied before the
        // new scene fills them.
        itens.Clear();
        vistos.Clear();
        var objeto = new GameObject("jogador");
        objeto.transform.position = new Vector2(0, -2.1f);
        objeto.AddComponent<Rigidbody2D>();
        objeto.AddComponent<SpriteRenderer>();
        // AddComponent queues the Jogador for Start, which runs on the next frame, after every
        // field below has been set.
        jogador = objeto.AddComponent<Jogador>();
        jogador.speed = 4;
        jogador.camera = new GameObject("camera");
        Preencher("tv mesa lixo backgroundcasa backgroundrua backgroundrua2 backgroundescritorio", nome => Colorir(Ver<SpriteRenderer>(new GameObject(nome))));
        string[] comPensamento = { "planta1", "planta2", "planta3", "gato", "vendedor", "colega", "chefe" };
        for (int type = 1; type <= 17; type++)
        {
            var item = new GameObject("") { tag = "item" };
            var marca = item.AddComponent<Itens>();
            marca.type = type;
            // The name is set only after type, and before Ver and the Contains check, since both
            // read it.
            item.name = marca.Interact();
            // Tocar hands this collider to the player's trigger methods.
            item.AddComponent<Collider2D>();
            var sprite = Ver<SpriteRenderer>(item);
            // Only these four types can be heard; Mostrar lists the sources that played under
            // ouve.
            if (type is 2 or 3 or 4 or 9) item.AddComponent<AudioSource>();
            bool ajudavel = comPensamento.Contains(item.name);
            if (ajudavel)
            {
                // The thought object starts inactive, so pedido and feliz stay hidden until it is
                // activated. They are recorded under those names, not the object's.
                marca.pensamento = new GameObject("pensamento");
                marca.pensamento.SetActive(false);
                marca.pedido = Ver<SpriteRenderer>(marca.pensamento, "pedido");
                marca.feliz = Ver<SpriteRenderer>(marca.pensamento, "feliz");
            }
            // Cinza is set to 1 on helpers and on type 10, so Mostrar prints them as name=1.
            if (ajudavel || type == 10) Colorir(sprite);
            itens[item.name] = item;
        }
        // Each lookup needs Interact to have returned that exact name; a missing one throws
        // KeyNotFoundException.
        jogador.criancaSprite = itens["criança"].GetComponent<SpriteRenderer>();
        jogador.vendedorG = itens["vendedor"];
        jogador.cachorroG = itens["cachorro"];
        jogador.saidarua2 = itens["voltandoCasa"];
        jogador.namorada = itens["namorada"];
        // Both start inactive, so tocar rejects them as unknown until they are activated.
        jogador.saidarua2.SetActive(false);
        jogador.namorada.SetActive(false);
        Preencher("bolinhaGato cachorro2 fechado dog InteractIndicator", nome => Esconder(Ver<SpriteRenderer>(new GameObject(nome))));
        // These are hidden by disabling the component, not the object, and Mostrar skips disabled
        // parts.
        Preencher("imgRegador imgRegador2 imgBolinha imgCachorro imgFlor imgDesenho", nome => Esconder(Ver<Image>(new GameObject(nome))));
    }

    /// <summary>Sets each named field of the player to what criar makes for it, as a scene would.</summary>
    static void Preencher(string campos, Func<string, object> criar)
    {
        // GetField finds only public fields. A name with no field gives null, and SetValue then
        // throws.
        foreach (var campo in campos.Split(' ')) typeof(Jogador).GetField(campo).SetValue(jogador, criar(campo));
    }

    static T Ver<T>(GameObject objeto, string nome = null) where T : Behaviour, new()
    {
        var parte = objeto.AddComponent<T>();
        // Parts are recorded in creation order, which is the order Mostrar lists them in.
        vistos.Add((nome ?? objeto.name, parte));
        return parte;
    }

    static SpriteRenderer Colorir(SpriteRenderer sprite)
    {
        sprite.material.SetFloat(Cinza, 1);
        return sprite;
    }

    static Behaviour Esconder(Behaviour parte)
    {
        parte.enabled = false;
        return parte;
    }

    /// <summary>Runs one command line and returns what the player would see after it.</summary>
    public static string Executar(string linha)
    {
        // Extra spaces are dropped, so " E" still works. An empty line leaves comando null and
        // falls to the default case.
        var partes = linha.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string comando = partes.FirstOrDefault();
        int n;
        float eixo;
        // Cleared for each command, so ouve shows only the sounds this command caused.
        AudioSource.played.Clear();
        switch (comando)
        {
            case "Iniciar" or "Creditos" or "Voltar" or "Sair" when partes.Length == 1:
                if (cena != 0) return $"{comando}: só no menu";
                // The command is also the name of the public Menu method, called by reflection
                // outside any frame, so a scene it loads opens at once. Quadros(1) then gives the
                // new behaviours their Start.
                typeof(Menu).GetMethod(comando).Invoke(menu, null);
                if (Application.quitRequested) return "fim";
                Quadros(1);
                break;
            // The axis is parsed with the invariant culture. For example, "andar 1 3" holds the
            // axis at 1 for three frames.
            case "andar" when partes.Length == 3 && float.TryParse(partes[1], NumberStyles.Float, CultureInfo.InvariantCulture, out eixo) && int.TryParse(partes[2], out n):
                Quadros(n, eixo);
                break;
            case "esperar" when partes.Length == 2 && int.TryParse(partes[1], out n):
                Quadros(n);
                break;
            case "E" when partes.Length == 1:
                Input.PressKey(KeyCode.E);
                Quadros(1);
                break;
            case "tocar" when partes.Length <= 2:
                GameObject alvo = null;
                // The target must exist, must not be destroyed (the engine's == treats a destroyed
                // object as null) and must be active. A bare "tocar" passes null and only leaves
                // the current trigger.
                if (partes.Length == 2 && !(itens.TryGetValue(partes[1], out alvo) && alvo != null && alvo.activeSelf))
                    return $"item desconhecido: {partes[1]}";
                Tocar(alvo);
                break;
            default:
                return $"comando desconhecido: {linha}";
        }
        return Mostrar();
    }

    static void Quadros(int n, float eixo = 0)
    {
        // The axis stays set for all n frames and is zeroed afterwards, so later commands do not
        // keep walking. An n of zero or less runs no frame.
        Input.axes["Horizontal"] = eixo;
        for (int i = 0; i < n; i++)
        {
            // A scene opened at the end of this frame clears dentro, so no exit is sent across
            // scenes.
            Engine.Frame();
            // A destroyed trigger sends the player its exit, as the engine does.
            if (dentro is not null && dentro == null) Tocar(null);
        }
        Input.axes["Horizontal"] = 0;
    }

    /// <summary>Leaves the trigger the player stands in and enters alvo's, where there is one.</summary>
    static void Tocar(GameObject alvo)
    {
        // "is not null" sends the exit even for a destroyed trigger. The enter check uses the
        // engine's != and so skips a destroyed target.
        if (dentro is not null) jogador.gameObject.SendMessage("OnTriggerExit2D", dentro.GetComponent<Collider2D>());
        dentro = alvo;
        if (alvo != null) jogador.gameObject.SendMessage("OnTriggerEnter2D", alvo.GetComponent<Collider2D>());
    }

    static string Mostrar()
    {
        if (cena == 0) return "menu: " + (menu.panel2.activeSelf ? "créditos" : "principal");
        var p = jogador.transform.position;
        var c = jogador.camera.transform.position;
        // flipX set to true reads as facing left.
        string lado = jogador.GetComponent<SpriteRenderer>().flipX ? "esquerda" : "direita";
        // A part counts as seen only if neither it nor its object is destroyed, it is enabled, and
        // its own object is active.
        var ve = vistos.Where(v => v.parte != null && v.parte.enabled && v.parte.gameObject.activeSelf)
            .Select(v => v.nome + (v.parte is SpriteRenderer s && s.material.HasFloat(Cinza) ? "=" + Numero(s.material.GetFloat(Cinza)) : ""));
        string sons = string.Join(" ", AudioSource.played.Select(a => a.gameObject.name));
        return $"jogo: jogador ({Numero(p.x)}, {Numero(p.y)}) {lado}, câmera ({Numero(c.x)}, {Numero(c.y)})\n  vê: {string.Join(" ", ve)}"
            + (sons == "" ? "" : $"\n  ouve: {sons}");
    }

    /// <summary>
    /// Prints up to two decimals with trailing zeros dropped: 3f prints "3" and 64.28f prints
    /// "64.28".
    /// </summary>
    static string Numero(float valor) => valor.ToString("0.##", CultureInfo.InvariantCulture);
}
