/*
 * Shows a purchase confirmation whose accept and cancel child buttons are found in Awake, attached
 * in OnEnable and detached in OnDisable. Cancel hides the pop-up. Accept only sets a flag; the
 * next Update then starts the full-version purchase, hides the pop-up and clears the flag.
 */
using UnityEngine;

public class PopUpBuy : MonoBehaviour
{
    private SpriteButton accept;
    private SpriteButton cancel;
    private bool buyGame;

    private void Awake()
    {
        accept = this.gameObject.transform.Find("AcceptBuyButton").gameObject.GetComponent<SpriteButton>();
        cancel = this.gameObject.transform.Find("CancelBuyButton").gameObject.GetComponent<SpriteButton>();
        
        buyGame = false;
    }

    private void OnEnable()
    {
        accept.onTouch += this.AcceptOnTouch;

        cancel.onTouch += this.CancelOnTouch;
    }

    private void OnDisable()
    {
        accept.onTouch -= this.AcceptOnTouch;

        cancel.onTouch -= this.CancelOnTouch;
    }

    /// <summary>
    /// Evento de cancelar
    /// </summary>
    /// <param name="_touchInfo"></param>
    private void CancelOnTouch(DeviceInput _touchInfo)
    {
        this.gameObject.SetActiveRecursively(false);
    }
    /// <summary>
    /// Evento de aceptar
    /// </summary>
    /// <param name="_touchInfo"></param>
    private void AcceptOnTouch(DeviceInput _touchInfo)
    {
        // The flag ignores repeated accepts until Update runs, and nothing is queued if the game
        // is already bought.
        if (!buyGame)
        {
            if (!Blackboard.gameState.HasPurchasedGame)
            {
                // Cerramos el pop up
                buyGame = true;
            }
        }
    }

    private void Update()
    {
        if (buyGame)
        {
            GameManager.GetInstance().PurchaseFullVersion();
            this.gameObject.SetActiveRecursively(false);

            buyGame = false;
        }
    }
}
