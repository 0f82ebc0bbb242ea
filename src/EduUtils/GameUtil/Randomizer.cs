using System;
using EduUtils.GameUtil.RandomizerRules;

namespace EduUtils.GameUtil
{
	/// <summary>
	/// Draws whole numbers from min to max (both included), or indexes of an array, by its rule.
	/// </summary>
	public class Randomizer
	{
		public RandomRule randomRule;
		bool repeat;

		/// <param name="repeat">Whether getRandom() draws from all values rather than those not drawn yet.</param>
		public Randomizer(int min, int max, bool repeat = false) : this(new DefaultRandomRule(), min, max, repeat)
		{
		}

		public Randomizer(Array array) : this(new DefaultRandomRule(), 0, array.Length - 1, false)
		{
		}

		Randomizer(RandomRule rule, int min, int max, bool repeat)
		{
			randomRule = rule;
			rule.setRange(min, max);
			this.repeat = repeat;
		}

		public static Randomizer CreateRandomizer<TRule>(int min, int max, bool repeat = false) where TRule : RandomRule, new()
		{
			return new Randomizer(new TRule(), min, max, repeat);
		}

		public static Randomizer CreateRandomizer<TRule>(Array array) where TRule : RandomRule, new()
		{
			return new Randomizer(new TRule(), 0, array.Length - 1, false);
		}

		public int getRandom()
		{
			return getRandom(repeat);
		}

		/// <summary>
		/// With repeat any value of the range; without, one not drawn since the last refill.
		/// </summary>
		public int getRandom(bool repeat)
		{
			return randomRule.draw(repeat);
		}
	}
}
