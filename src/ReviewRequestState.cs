/*
 * Where the reward for a store review stands, saved per user by GameStatic.SaveReviewReward and
 * read back by GetReviewRewardFlag: it may still be sent, or the reward was given.
 */
public enum ReviewRequestState
{
	EnableSend = 0,
	RewardFinished = 1,
}
