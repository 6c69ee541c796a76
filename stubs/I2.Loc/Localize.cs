// Stand-in for the I2 Localization plugin's Localize component (headless): the Text on its object
// shows its term's translation when enabled and again whenever the language changes.
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
	public class Localize : MonoBehaviour
	{
		public string Term;

		void OnEnable()
		{
			LocalizationManager.OnLocalizeEvent += OnLocalize;
			OnLocalize();
		}

		void OnDisable()
		{
			LocalizationManager.OnLocalizeEvent -= OnLocalize;
		}

		public void OnLocalize()
		{
			string translation;
			var text = GetComponent<Text>();
			if (text != null && LocalizationManager.TryGetTermTranslation(Term, out translation))
				text.text = translation;
		}
	}
}
