/*
 * Plain data record for one child profile, filled from the server's kids list or from stored
 * preferences; ToString prints every field, with the birth date as year-month-day.
 */
using System;

namespace Assets.Common.IKP.Scripts
{
	public class ChildInfo
	{
		public int id;
		public string firstName;
		public string lastName;
		public Sex sex;
		public DateTime bornDate;
		public int userId;
		public string avatarUrl;

		public override string ToString ()
		{
			return string.Format ("Id: {0}, FirstName: {1}, LastName: {2}, Sex: {3}, BornDay: {4:yyyy-MM-dd}, UserId: {5}, AvatarUrl: {6}", id, firstName, lastName, sex, bornDate, userId, avatarUrl);
		}
	}
}
