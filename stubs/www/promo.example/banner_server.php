{"codigo":"1","id_banner":"7","titulo":"Rail Runner","descripcion":"Our new train game is out: build the lines, beat the clock."}
