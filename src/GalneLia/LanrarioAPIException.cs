using System;

namespace GalneLia {
	/// <summary>
	/// Represents errors that occur while communicating with the Lanrario service, including well-formed responses
	/// to API calls as well as network errors.
	/// </summary>
	public class LanrarioAPIException : Exception {

		/// <summary>
		/// Enumerate the various codes of Lanrario errors.
		/// </summary>
		public enum Code {
			/// <summary>
			/// These numbers are what travels to Java. UnityAuthPlugin and UnityInvitePlugin pass
			/// (int)ErrorCode, and any other exception is sent as 0, which matches no member here.
			/// </summary>
			SESSION_NOT_FOUND = 1001,
			SESSION_CORRUPTED = 1002,
			USERNAME_IN_USE = 2001,
			EMAIL_IN_USE = 2002,
			USER_NOT_FOUND = 2003,
			USER_NOT_LOGGED_IN = 2004,
			UNKNOWN_USER = 2005,
			UNKNOWN_FACEBOOK_USER = 2006,
			INVALID_USERNAME = 2007,
			UNKNOWN_FACEBOOK_USER_EMAIL = 2008,
			UNSUCCESSFUL_QUERY_EXCEPTION = 3001,
			DUPLICATE_ENTRY_EXCEPTION = 3002,
			GAME_NOT_FOUND = 4001,
			PROBLEM_SAVING_GAME = 4002,
			INVALID_AUTHORIZATION_HEADER = 5001,
			INVALID_ENTITY_COUNT = 5002,
			INVALID_SIGNATURE_EXCEPTION = 5003,
			MATCH_REQUIREMENTS_FAILED = 6001,
			UNSPECIFIED_FIELD = 7001,
			INVALID_FIELD_VALUE = 7002,
			POSSIBLE_REPLAY_ATTACK = 8001,
			GENERIC_EXCEPTION = 12001
		};

		/// <summary>
		/// The Lanrario error code.
		/// </summary>
		public readonly Code ErrorCode;

		/// <summary>
		/// Instantiates a new instance of LanrarioAPIException.
		/// </summary>
		/// <param name="detailMessage">The error message.</param>
		/// <param name="errorCode">The Lanrario error code.</param>
		public LanrarioAPIException(string detailMessage, Code errorCode) : base(detailMessage) {
			this.ErrorCode = errorCode;
		}
	}
}
