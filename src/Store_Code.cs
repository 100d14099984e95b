/*
 * Totals a coin-bundle purchase from four toggles. Each toggle handler stores its flag and then
 * recomputes both totals from all four flags, so the boxes always reflect the current selection.
 * buyStuff accepts the order only when the coin total is above zero, then clears the boxes and
 * returns to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Store_Code : MonoBehaviour {
    public Message message;
    private TMP_Text messageText;
    private bool tenForTen;
    private bool twentyFiveForTwenty;
    private bool seventyFiveForFifty;
    private bool oneFiftyForOneHundered;
    public InputField coinTextBox;
    public InputField dollarTextBox;
    public GameObject storeStuff;
    public GameObject mainMenuStuff;

    private int dollarTotal;
    private int coinTotal;

    public void tenforTen_Changed(bool tenCheck) {
        tenForTen = tenCheck;
        totalEverythingUp();
    }
    public void twentyFiveforTwenty_Changed(bool twentyFiveCheck) {
        twentyFiveForTwenty = twentyFiveCheck;
        totalEverythingUp();
    }
    public void SeventyFiveForFifty_Changed(bool seventyFiveCheck) {
        seventyFiveForFifty = seventyFiveCheck;
        totalEverythingUp();
    }
    public void onefiftyforOneHundred_Changed(bool oneHUndredCheck) {
        oneFiftyForOneHundered = oneHUndredCheck;
        totalEverythingUp();
    }

    void totalEverythingUp() {
        // Totals restart at zero on every change, so toggling a bundle on and off repeatedly never
        // adds it twice.
        coinTotal = 0;
        dollarTotal = 0;

        // Example: 25-for-20 and 75-for-50 checked gives 100 coins for 20 + 50 = 70 dollars.
        if (tenForTen) {
            coinTotal = coinTotal + 10;
            dollarTotal = dollarTotal + 10;
        }
        if (twentyFiveForTwenty) {
            coinTotal = coinTotal + 25;
            dollarTotal = dollarTotal + 20;
        }
        if (seventyFiveForFifty) {
            coinTotal = coinTotal + 75;
            dollarTotal = dollarTotal + 50;
        }
        if (oneFiftyForOneHundered) {
            coinTotal = coinTotal + 150;
            dollarTotal = dollarTotal + 100;
        }
        coinTextBox.text = coinTotal.ToString();
        dollarTextBox.text = dollarTotal.ToString();
    }

    public void buyStuff() {
        // A zero coin total means no toggle is on, because every bundle adds a positive amount.
        if (coinTotal > 0) {
            message.DisplayMessage("You will be taken to a secure PayPal account\n to complete the transaction.", 5f);
            // Only the text boxes are cleared here; the flags and totals keep their values.
            coinTextBox.text = string.Empty;
            dollarTextBox.text = string.Empty;
            storeStuff.SetActive(false);
            mainMenuStuff.SetActive(true);
        }

        else {
            message.DisplayMessage("You have not selected an amount to buy.", 5f);
        }
    }
}
