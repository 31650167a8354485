/*
 * xUnit tests that play the game through Partida.Executar and check the text it returns. Jogar
 * reopens the menu, which closes the previous scene, then starts the game and runs a script of
 * commands separated by ';'. Seguir continues the current game, and Ve checks whole tokens of the
 * output. Each test follows one area or path of the game: it touches items with tocar, presses E
 * and waits frames, then asserts on positions, visible names, gray levels and sounds.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is static, as the engine is, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JogoTests
{
    /// <summary>Opens the menu, starts the game and runs the commands; returns what the last showed.</summary>
    static string Jogar(string comandos)
    {
        // Abrir also clears quitRequested, so a test that quit does not affect the next one.
        Partida.Abrir();
        return Seguir("Iniciar;" + comandos);
    }

    /// <summary>
    /// Only the last output is kept. The space after each ';' does no harm, because Executar drops
    /// empty entries.
    /// </summary>
    static string Seguir(string comandos) => comandos.Split(';').Aggregate("", (_, comando) => Partida.Executar(comando));

    /// <summary>Checks that each of visiveis is shown and none of ocultos.</summary>
    static void Ve(string saida, string visiveis, string ocultos = "")
    {
        // Each check matches a whole token, so looking for "planta1" does not match "planta1=1".
        var partes = saida.Split(' ', '\n');
        foreach (var parte in visiveis.Split(' ', StringSplitOptions.RemoveEmptyEntries)) Assert.Contains(parte, partes);
        foreach (var parte in ocultos.Split(' ', StringSplitOptions.RemoveEmptyEntries)) Assert.DoesNotContain(parte, partes);
    }

    [Fact]
    public void MenuTrocaPaineisIniciaESai()
    {
        Assert.Equal("menu: principal", Partida.Abrir());
        Assert.Equal("menu: créditos", Partida.Executar("Creditos"));
        Assert.Equal("comando desconhecido: pular", Partida.Executar("pular"));
        Assert.Equal("menu: principal", Partida.Executar("Voltar"));
        // Iniciar opens the game with the player at (0, -2.1).
        Assert.StartsWith("jogo: jogador (0, -2.1)", Partida.Executar("Iniciar"));
        // Menu commands are refused during the game and do not quit it.
        Assert.Equal("Sair: só no menu", Partida.Executar("Sair"));
        Assert.False(Application.quitRequested);
        // Abrir returns to the menu, the only place where Sair is accepted.
        Partida.Abrir();
        Partida.Executar("Sair");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void AndarMoveEViraOJogador()
    {
        // At axis 1 the player moves one unit per frame, so three frames reach x 3.
        Assert.StartsWith("jogo: jogador (3, -2.1) direita", Jogar("andar 1 3"));
        Assert.StartsWith("jogo: jogador (2, -2.1) esquerda", Partida.Executar("andar -1 1"));
        // The axis falls back to 0 after each command, so waiting keeps both position and facing.
        Assert.StartsWith("jogo: jogador (2, -2.1) esquerda", Partida.Executar("esperar 2"));
    }

    [Fact]
    public void CameraSegueOJogadorDentroDaArea()
    {
        // The camera stays within the bounds of each area: x from 0 to 14 in the house, 32 to 58
        // on the street and 77 to 81 in the office.
        Assert.Contains("câmera (0, 0.1)", Jogar("andar -1 3; esperar 1"));
        Assert.Contains("câmera (7, 0.1)", Seguir("andar 1 10; esperar 1"));
        Assert.Contains("câmera (14, 0.1)", Seguir("andar 1 10; esperar 1"));
        Assert.Contains("câmera (32, 0.1)", Seguir("tocar casaSaida; E; esperar 1"));
        Assert.Contains("câmera (58, 0.1)", Seguir("andar 1 40; esperar 1"));
        Assert.Contains("câmera (77, 0.1)", Seguir("tocar ruaSaida; E; esperar 1"));
        Assert.Contains("câmera (81, 0.1)", Seguir("andar 1 40; esperar 1"));
        // The player is pushed straight down to test the lower bound: after two frames the
        // camera's y stops at -4.
        Partida.jogador.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -40);
        Assert.Contains("câmera (81, -4)", Partida.Executar("esperar 2"));
    }

    [Fact]
    public void PertoDeUmItemMostraIndicadorEPensamento()
    {
        var saida = Jogar("tocar planta1");
        // Standing in a helper's trigger shows the indicator and its request and plays its sound.
        Ve(saida, "InteractIndicator pedido", "feliz");
        Assert.Contains("ouve: planta1", saida);
        Assert.Contains("ouve: gato", Partida.Executar("tocar gato"));
        // Leaving hides both again, and E outside any trigger changes nothing.
        saida = Partida.Executar("tocar");
        Ve(saida, "", "InteractIndicator pedido");
        Assert.Equal(saida, Partida.Executar("E"));
        // voltandoCasa starts inactive, and sofá is not an item.
        Assert.Equal("item desconhecido: voltandoCasa", Partida.Executar("tocar voltandoCasa"));
        Assert.Equal("item desconhecido: sofá", Partida.Executar("tocar sofá"));
        Ve(Seguir("tocar regador; E; tocar pia; E; tocar planta1; E; tocar; tocar planta1"), "InteractIndicator feliz", "pedido");
    }

    [Fact]
    public void CasaPedeRegadorEPiaAntesDasPlantas()
    {
        // Without the watering can, the plant stays gray and the sink gives nothing.
        Ve(Jogar("tocar planta1; E; tocar pia; E"), "planta1=1 pia", "imgRegador imgRegador2");
        Ve(Seguir("tocar regador; E"), "imgRegador", "regador");
        Ve(Seguir("tocar pia; E"), "imgRegador2", "imgRegador pia");
        Ve(Seguir("tocar planta1; E"), "planta1=1");
        // Once watered, planta1 loses 0.25 of gray per frame: 0.75, 0.5, 0.25, 0.
        Assert.Equal(new[] { "0.75", "0.5", "0.25", "0" }, new[] { 1, 2, 3, 4 }.Select(_ => Partida.Executar("esperar 1").Split("planta1=")[1].Split(' ')[0]));
        Ve(Seguir("tocar planta2; E; tocar planta3; E; esperar 4"), "planta2=0 planta3=0", "imgRegador2");
    }

    [Fact]
    public void RuaTemGatoVendedorECrianca()
    {
        // Using the house exit moves the player to x 25, on the street.
        Assert.StartsWith("jogo: jogador (25, -2.1)", Jogar("tocar casaSaida; E"));
        Ve(Seguir("tocar gato; E; tocar vendedor; E"), "gato=1 vendedor=1", "bolinhaGato imgFlor");
        Ve(Seguir("tocar bolinha; E; tocar gato; E; esperar 4"), "gato=0 bolinhaGato", "imgBolinha bolinha");
        Ve(Seguir("tocar cachorro; E"), "imgCachorro dog", "cachorro");
        // The seller takes the dog and gives the flower, and cachorro2 appears.
        Ve(Seguir("tocar vendedor; E; esperar 4"), "vendedor=0 imgFlor cachorro2", "imgCachorro dog");
        Ve(Seguir("tocar criança; E"), "imgDesenho");
    }

    [Fact]
    public void EscritorioPedeDesenhoEFlor()
    {
        var saida = Jogar("tocar casaSaida; E; tocar cachorro; E; tocar ruaSaida; E");
        Assert.StartsWith("jogo: jogador (69, -2.1)", saida);
        // The dog does not follow into the office.
        Ve(saida, "", "dog imgCachorro");
        Ve(Seguir("tocar colega; E; tocar chefe; E; esperar 4"), "colega=1 chefe=1 criança=1");
        // With the drawing and the flower in hand, the colleague, the boss and the child all lose
        // their gray.
        Ve(Jogar("tocar casaSaida; E; tocar cachorro; E; tocar vendedor; E; tocar criança; E; tocar ruaSaida; E; tocar colega; E; tocar chefe; E; esperar 4"),
            "colega=0 chefe=0 criança=0", "imgDesenho imgFlor");
    }

    [Fact]
    public void VoltaParaCasaEncontraANamorada()
    {
        var saida = Jogar("tocar casaSaida; E; tocar ruaSaida; E; tocar escritorioSaida; E; esperar 1");
        // The office exit leads back to the street at x 64.28, with the seller and the dog gone
        // and the closed sign shown.
        Assert.StartsWith("jogo: jogador (64.28, -2.1) direita, câmera (58, 0.1)", saida);
        Ve(saida, "voltandoCasa fechado", "vendedor=1 cachorro namorada");
        saida = Seguir("tocar voltandoCasa; E; esperar 1");
        Assert.StartsWith("jogo: jogador (21, -2.1) direita, câmera (14, 0.1)", saida);
        Ve(saida, "namorada");
        // Touching the girlfriend and pressing E ends the game back at the menu.
        Assert.Equal("menu: principal", Seguir("tocar namorada; E"));
    }

    [Fact]
    public void CadaAreaGanhaCorComOJogadorAindaNela()
    {
        // The spaces around each name make the match a whole token: an area's background turns to
        // 0 once its helpers are done, while the player is still there.
        Assert.Contains(" backgroundcasa=0 ", Jogar("tocar regador; E; tocar pia; E; tocar planta1; E; tocar planta2; E; tocar planta3; E; esperar 5"));
        Assert.Contains(" backgroundrua=0 backgroundrua2=0 ", Seguir("tocar casaSaida; E; tocar bolinha; E; tocar gato; E; tocar cachorro; E; tocar vendedor; E; esperar 5"));
        Assert.Contains(" backgroundescritorio=0 ", Seguir("tocar criança; E; tocar ruaSaida; E; tocar colega; E; tocar chefe; E; esperar 5"));
    }
}
