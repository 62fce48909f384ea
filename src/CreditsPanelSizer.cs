using UnityEngine;
using UnityEngine.UI;
#if UNITY_PURCHASING
using UnityEngine.Purchasing;
#endif

// Adjusts the size of the credits panel
// to fit in with the size of the IAPButton

public class CreditsPanelSizer : MonoBehaviour {
	[SerializeField] private GameObject restorePurchases;
	[SerializeField] private RectTransform verticalLayout;

	private void Start() {
		if (restorePurchases == null) {
			return;
		}

		bool iAPModuleEnabled = false;

#if UNITY_PURCHASING
		iAPModuleEnabled = true;
#endif

		if (!iAPModuleEnabled) {
			restorePurchases.SetActive(false);

			RectTransform myTransform = GetComponent<RectTransform>();
			myTransform.sizeDelta = new Vector2(myTransform.sizeDelta.x, 800);
			verticalLayout.sizeDelta = new Vector2(verticalLayout.sizeDelta.x, 750);
		}
	}
}
