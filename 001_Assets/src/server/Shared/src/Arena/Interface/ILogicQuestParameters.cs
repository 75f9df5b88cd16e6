/*
 * Contract for supplying quest parameters as a list of strings.
 */
using System.Collections.Generic;

internal interface ILogicQuestParameters {
	List<string> GetQuestParameters();
}
