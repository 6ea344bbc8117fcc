/// <summary>
/// Web addresses kept by NetworkController, in the order of its table.
/// </summary>
public enum UrlType
{
	OtherApp,
	Contact,
	OshiraseList,
	OshiraseNew,
	OshiraseTop,
	ParticularAbout,
	jsondata,
	OtameshiPopup,
}
