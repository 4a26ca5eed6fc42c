// Stand-in for the SU cross-promotion service: holds its remote settings.
public class SUCrossPromotion
{
	public SUCrossPromotionConfig Config = new SUCrossPromotionConfig();
}
