namespace Action.Fsm { }
