/*
 * Changes the classification of an occupation event type. It loads the aggregate by identity and
 * asks it to apply the new classification. It saves the aggregate inside a unit of work only when
 * the aggregate reports a real change. The result is one of three: a not-found event when restore
 * yields null, no events when the aggregate reports NenhumaAlteracaoFoiRealizada, or a
 * classification-changed event built from the request values. Loading and the domain change run
 * outside the unit of work, and only the save runs inside it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoOcupacao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoOcupacao.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoTipoEventoOcupacao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Domain.Model;
using Solribex.Domain.Model.Languages;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.TiposEventoOcupacao
{
	internal sealed class CasoUsoAlterarClassificacaoTipoEventoOcupacao
		: CommandHandler<AlterarClassificacaoTipoEventoOcupacao>
	{
		private readonly RepositorioTipoEventoOcupacao repositorioTipoEventoOcupacao;
		private readonly UnitOfWorkFactory unitOfWorkFactory;

		public CasoUsoAlterarClassificacaoTipoEventoOcupacao(RepositorioTipoEventoOcupacao repositorioTipoEventoOcupacao, UnitOfWorkFactory unitOfWorkFactory)
		{
			this.repositorioTipoEventoOcupacao = repositorioTipoEventoOcupacao;
			this.unitOfWorkFactory = unitOfWorkFactory;
		}

		public async Task<IEnumerable<EventMessage>> Handle(AlterarClassificacaoTipoEventoOcupacao request, CancellationToken cancellationToken)
		{
			TipoEventoOcupacao tipoEventoOcupacao = await repositorioTipoEventoOcupacao.Restaurar(new IdentidadeTipoEventoOcupacao(request.Identidade), cancellationToken).NoSync();

			if (tipoEventoOcupacao == null)
				return Resultado.Evento(new TipoEventoOcupacaoNaoEncontrado(request.Identidade));

			// The request value reaches the domain enum by name: ToString, then Enum.Parse. A
			// value whose name is not a member of ClassificacaoTipoEventoOcupacao throws
			// ArgumentException here instead of being mapped by number.
			var novaClassificacao = (ClassificacaoTipoEventoOcupacao)Enum.Parse(typeof(ClassificacaoTipoEventoOcupacao), request.NovaClassificacao.ToString());
			DomainEventCollection eventos = tipoEventoOcupacao.AlterarClassificacao(novaClassificacao);

			// When the classification already matches, the handler stops here, so nothing is saved
			// and no change event is returned.
			if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
				return Resultado.NenhumEvento;

			using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
			{
				await unitOfWork.Begin().NoSync();

				await repositorioTipoEventoOcupacao.Salvar(tipoEventoOcupacao, unitOfWork.Context).NoSync();

				// If Salvar throws, Commit is never reached and the unit of work is disposed
				// uncommitted by the using block.
				unitOfWork.Commit();
			}

			return Resultado.Evento(new ClassificacaoTipoEventoOcupacaoAlterada(request.Identidade, request.NovaClassificacao));
		}
	}
}
