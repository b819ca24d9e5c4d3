
/// <summary>
/// A confirm popup request held until the confirm UI of that type is free.
/// </summary>
public class QueueConfirmType
{
	public ConfirmUI.ConfirmTypes confirmTypes;
	public ConfirmUI.ExcuteFn excuteFn;
	public string title;
	public string description;
	public Modalable.ModalType modalType;
	public string confirmButtonTitle;
	public string cancleButtonTitle;

	public QueueConfirmType(ConfirmUI.ConfirmTypes _confirmTypes, ConfirmUI.ExcuteFn _excuteFn, string _title, string _description, Modalable.ModalType _modalType, string _confirmButtonTitle, string _cancleButtonTitle)
	{
		confirmTypes = _confirmTypes;
		excuteFn = _excuteFn;
		title = _title;
		description = _description;
		modalType = _modalType;
		confirmButtonTitle = _confirmButtonTitle;
		cancleButtonTitle = _cancleButtonTitle;
	}
}
