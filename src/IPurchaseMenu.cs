/// <summary>
/// Declares one method, to be called after a video completes, for buying a discounted chapter.
/// </summary>
public interface IPurchaseMenu
{
	void BuyDiscountedChapterAfterCompletedVideo();
}
