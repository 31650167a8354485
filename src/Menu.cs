/*
 * Main menu: Iniciar loads build index 1, Creditos and Voltar swap which of two panels shows, and
 * Sair quits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Menu : MonoBehaviour
{
    public GameObject panel1, panel2;
    public void Iniciar() {
        SceneManager.LoadScene(1);
    }
    public void Creditos() {
        panel2.SetActive(true);
        panel1.SetActive(false);
    }
    public void Sair() {
        Application.Quit();
    }
    public void Voltar() {
        panel1.SetActive(true);
        panel2.SetActive(false);
    }
}
