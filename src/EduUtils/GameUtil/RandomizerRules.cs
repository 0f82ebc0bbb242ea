global using RandomizerRules = EduUtils.GameUtil.RandomizerRules;
using System.Collections.Generic;

namespace EduUtils.GameUtil.RandomizerRules
{
	/// <summary>
	/// The pool a Randomizer draws from: the values not drawn since the last refill. Draws come from
	/// UnityEngine.Random, so a seed repeats them.
	/// </summary>
	public abstract class RandomRule
	{
		protected int min, max;
		protected List<int> left = new List<int>();
		protected int lastBlock;
		protected bool hasLast;

		internal void setRange(int min, int max)
		{
			this.min = min;
			this.max = max;
			Reset();
		}

		public bool hasNumbersLeft()
		{
			return left.Count > 0;
		}

		/// <summary>
		/// Puts every value of the range back in the pool.
		/// </summary>
		public virtual void Reset()
		{
			left.Clear();
			for (int i = min; i <= max; i++)
				left.Add(i);
		}

		/// <summary>
		/// The value drawn last.
		/// </summary>
		public int getLastBlock()
		{
			return lastBlock;
		}

		internal int draw(bool repeat)
		{
			if (repeat)
				lastBlock = UnityEngine.Random.Range(min, max + 1);
			else
			{
				if (left.Count == 0)
					Reset();
				int index = pick();
				lastBlock = left[index];
				left.RemoveAt(index);
			}
			hasLast = true;
			return lastBlock;
		}

		/// <summary>
		/// The index in the pool of the next value.
		/// </summary>
		protected virtual int pick()
		{
			return UnityEngine.Random.Range(0, left.Count);
		}
	}

	/// <summary>
	/// Refills the pool when a draw finds it empty.
	/// </summary>
	public class DefaultRandomRule : RandomRule
	{
	}

	/// <summary>
	/// As DefaultRandomRule, but the first draw after a refill is never the value drawn last, so a
	/// value does not come twice in a row across refills.
	/// </summary>
	public class SemiRandom : RandomRule
	{
		bool refilled;

		public override void Reset()
		{
			base.Reset();
			refilled = true;
		}

		protected override int pick()
		{
			bool avoid = refilled && hasLast && left.Count > 1 && left.Contains(lastBlock);
			refilled = false;
			if (!avoid)
				return base.pick();
			int index = UnityEngine.Random.Range(0, left.Count - 1);
			return index >= left.IndexOf(lastBlock) ? index + 1 : index;
		}
	}
}
