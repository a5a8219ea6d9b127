/*
 * Parses the given text asset with KeyValueReader and passes its "message" entry to the pay panel.
 */
using UnityEngine;
using Assets.ZenraNo;

public class LocalizationPay : LocalizationBase<TextAsset> {
	public PayPanel payPanel;

	public override void Execute(TextAsset unit)
	{
		KeyValueReader reader = new KeyValueReader();
		reader.Parse(unit.text);
		payPanel.SetMessage(reader["message"]);
	}
}
