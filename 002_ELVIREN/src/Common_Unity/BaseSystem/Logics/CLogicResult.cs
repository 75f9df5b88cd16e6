/** \brief	What a removed logic hands to the logic below it (CLogic.OnRemove -> OnChildLogicRemoved). */
public class CLogicResult
{
}
