/// <summary>
/// Links one material id to a skin base asset name, as listed by BodyPart.
/// </summary>
public class ChangeWithSkinColorDetail
{
	public int MaterialId;

	public string SkinBaseAsset;
}
