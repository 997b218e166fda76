/*
 * Drives a purchase or restore button. A click disables the button, shows progress, subscribes to
 * the static IAP events and fires OnBuyAction. A start event reporting false unlocks the button at
 * once. A completion event stores its result, and 0.2 s later Done unsubscribes, re-enables the
 * button, and raises the completed event plus either the success or the fail event.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class IAPButton : MonoBehaviour {

    public GameObject buttonGraphic;
    public GameObject progressGraphic;

    public UnityEvent OnBuyAction;
    public UnityEvent OnPurchaseComplited;
    public UnityEvent OnPurchaseSuccess;
    public UnityEvent OnPurchaseFail;

    private Button button;
    private bool status;

    private void Awake() {
        button = GetComponent<Button>();
        button.onClick.AddListener(OnButtonClick);
    }


    private void OnButtonClick() {
        DeactivateButton(true);

        //Subscribe to IAP events
        IAP.OnPurchaseComplite += OnComplited;
        IAP.OnPurchaseStarted += OnStart;
        IAP.OnRestoreStarted += OnStart;

        //Perform this button action (purchase or restore)
        if (OnBuyAction != null) {
            OnBuyAction.Invoke();
        }
    }

    private void OnStart(bool _status) {
        // Both start handlers are removed on the first start event of either kind.
        IAP.OnPurchaseStarted -= OnStart;
        IAP.OnRestoreStarted -= OnStart;

        // True means the flow is under way, so the button stays locked until completion.
        if (_status) {
            return;
        }
        ActivateButton();
    }

    private void OnComplited(bool _status) {
        //Saving results for delayed action
        status = _status;

        // The result goes in a field because Done runs later. A second completion within 0.2 s
        // overwrites it and schedules Done again.
        Invoke("Done", 0.2f);
    }

    public void ActivateButton() {
        buttonGraphic.SetActive(true);
        progressGraphic.SetActive(false);
        button.interactable = true;
    }

    public void DeactivateButton(bool showProgress = false) {
        // Without showProgress, only interaction is disabled and the visuals stay unchanged.
        if (showProgress) {
            buttonGraphic.SetActive(false);
            progressGraphic.SetActive(true);
        }
        button.interactable = false;
    }

    private void Done() {
        IAP.OnPurchaseComplite -= OnComplited;

        ActivateButton();

        if (OnPurchaseComplited != null) {
            OnPurchaseComplited.Invoke();
        }
        if (status && OnPurchaseSuccess != null) {
            OnPurchaseSuccess.Invoke();
        }
        if (!status && OnPurchaseFail != null) {
            OnPurchaseFail.Invoke();
        }
    }

}
