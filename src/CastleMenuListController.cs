/*
 * Base class for castle list panels. Setup remembers the list state, calls the AfterSetup hook and
 * updates the bottom text, and Delete and OnEnable apply that remembered text again. Subclasses
 * override the hooks; by default they do nothing, answer 0, allow closing and refuse
 * return-to-title.
 */
using UnityEngine;

public class CastleMenuListController : ListControlerLight {
    public CastleBottomTextController m_Terop;
    public ListArrowController m_ArrowController;
    
    /// <summary>
    /// Set only by Setup, so an OnEnable before any Setup passes the enum's default value.
    /// </summary>
    private CastleListManager.eState m_StateMem;
    
    public void Setup( CastleListManager.eState state ){
        m_StateMem = state;
        
        AfterSetup( state );
        
        if( m_Terop != null ){
            m_Terop.UpdateText( state );
        }
        
        
    }
    
    protected virtual void AfterSetup( CastleListManager.eState state ){}
    
    virtual protected void AfterUpdateMain() {
    }
    
    public void UpdateMain(){
        AfterUpdateMain();
    }
    
    virtual protected void AfterDelete() {
    }

    public void Delete() {
        AfterDelete();
        
        if( m_Terop != null )
        {
            m_Terop.UpdateText( m_StateMem );
        }
    }
    
    public virtual int GetAnswer() {
        return	0;
    }
    
    public virtual void OnChangeTab( CastleListManager.eTabState state ){}
    public virtual void OnJustOpenWindow() {}
    public virtual bool IsClosable(){ return true; }

	public void OnEnable(){
		if( m_Terop != null ){
			m_Terop.UpdateText( m_StateMem );
		}
		AfterOnEnable();
	}

	public virtual void AfterOnEnable(){}
    public virtual bool IsReturnTitleEnable(){ return false; }
}
