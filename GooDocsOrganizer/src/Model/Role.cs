 /*
  * Access levels, OWNER through READ, numbered 0 to 3 in that order.
  */
 namespace GooDocsOrganizer.Model
{
   
    public enum Role
    {
        OWNER,
        WRITE,
        COMMENT,
        READ
    }
}
