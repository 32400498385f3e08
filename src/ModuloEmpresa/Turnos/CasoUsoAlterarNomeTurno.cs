/*
 * Renames a stored shift (turno) after checking that no stored shift already uses the new name.
 * The new name is applied to the loaded aggregate first, so an unchanged name ends early. Only
 * then does the repository run the duplicate query. A duplicate or missing shift comes back as an
 * event, and only a successful rename is saved within a unit of work.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Turnos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Turnos.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEmpresa.AgregadoTurno;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEmpresa.Turnos
{
    internal sealed class CasoUsoAlterarNomeTurno : CommandHandler<AlterarNomeTurno>
    {
        private readonly RepositorioTurno repositorioTurno;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarNomeTurno(RepositorioTurno repositorioTurno, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioTurno = repositorioTurno;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarNomeTurno request, CancellationToken cancellationToken)
        {
            var turno = await repositorioTurno.Restaurar(
                new IdentidadeTurno(request.Identidade), cancellationToken).NoSync();
            if (turno == null)
                return Resultado.Evento(new TurnoNaoEncontrado(request.Identidade));

            // The raw request string is wrapped in NomeEntidade before it reaches the aggregate or
            // the repository.
            var nomeEntidade = new NomeEntidade(request.NovoNome);
            var eventos = turno.AlterarNome(nomeEntidade);
            // An unchanged name returns here, before the duplicate query; a shift that keeps its
            // own name never sees NomeTurnoJaExiste about itself.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            var existeNomeDuplicado = await repositorioTurno.NomeExiste(nomeEntidade, cancellationToken).NoSync();
            // The rename already applied to the in-memory aggregate is dropped here, since Salvar
            // is not reached.
            if (existeNomeDuplicado)
                return Resultado.Evento(new NomeTurnoJaExiste(nomeEntidade.Valor));

            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                // As with the other shift handlers, Begin precedes Salvar and Commit follows it;
                // an exception skips Commit.
                await unitOfWork.Begin().NoSync();
                await repositorioTurno.Salvar(turno, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            return Resultado.Evento(new NomeTurnoAlterado(request.Identidade, request.NovoNome));
        }
    }
}
