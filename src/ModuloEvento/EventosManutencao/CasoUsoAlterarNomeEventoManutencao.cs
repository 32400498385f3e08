/*
 * Renames a maintenance event. It restores the aggregate, asks it to apply the new name, rejects a
 * name already in use, and saves it inside a unit of work. Each outcome (not found, unchanged,
 * duplicate, renamed) is reported as a returned event message rather than thrown.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosManutencao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosManutencao.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoEventoManutencao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.EventosManutencao
{
    internal sealed class CasoUsoAlterarNomeEventoManutencao : CommandHandler<AlterarNomeEventoManutencao>
    {
        private readonly RepositorioEventoManutencao _repositorioEventoManutencao;
        private readonly UnitOfWorkFactory _unitOfWorkFactory;

        public CasoUsoAlterarNomeEventoManutencao(RepositorioEventoManutencao repositorioEventoManutencao, UnitOfWorkFactory unitOfWorkFactory)
        {
            _repositorioEventoManutencao = repositorioEventoManutencao;
            _unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarNomeEventoManutencao request, CancellationToken cancellationToken)
        {
            EventoManutencao eventoManutencao = await _repositorioEventoManutencao.Restaurar(new IdentidadeEventoManutencao(request.Identidade), cancellationToken).NoSync();
            if (eventoManutencao == null) return Resultado.Evento(new EventoManutencaoNaoEncontrado(request.Identidade));

            var nomeEntidade = new NomeEntidade(request.NovoNome);

            DomainEventCollection eventos = eventoManutencao.AlterarNome(nomeEntidade);
            // An unchanged name returns here, so the uniqueness query below runs only for a real
            // rename.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>()) return Resultado.NenhumEvento;

            // The aggregate was already changed in memory, but returning here skips the save, so
            // the new name is never persisted.
            if (await _repositorioEventoManutencao.NomeExiste(nomeEntidade, cancellationToken).NoSync())
                return Resultado.Evento(new NomeEventoManutencaoJaExiste(nomeEntidade.Valor));

            // Begin must come before Salvar so the save uses the unit's context. If Salvar throws,
            // Commit is skipped and the using block still disposes the unit.
            using (UnitOfWork unitOfWork = _unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await _repositorioEventoManutencao.Salvar(eventoManutencao, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // The success event echoes the raw request name, while the duplicate event above
            // reports nomeEntidade.Valor.
            return Resultado.Evento(new NomeEventoManutencaoAlterado(request.Identidade, request.NovoNome));
        }
    }
}
